using Components.Contexts;
using Components.UI;
using Components.Preloaders;
using UnityEngine;
using Components.Services.Locators;
using UnityEngine.UI;
using UnityEngine.Events;
using Components.UI.Models;
using Components.UI.Native;
using Components.Contexts.Impl;
using Components.Events;
using Components.Risk;
using Components.Models.Impl;
using Components.Models.Services;
using Components.Models.Services.Impl;
using Components.Services.Impl;
using static Components.Events.Events;
using Components.Events.Task;
using Components.Utilities;
using Components.Command;
using Components.Asynchronous;


public class SettingView : UIView
{
	private ResourcesViewLocator m_oViewLocator;
	private ApplicationContext m_oContext;
	protected override void Awake ()
	{
		m_oContext = ApplicationContext.Instance;
		m_oViewLocator = m_oContext.GetService<ResourcesViewLocator>();
	}

	protected override void Start()
	{
	}
}
