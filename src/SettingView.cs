/*
 * View that only caches the application context and its ResourcesViewLocator in Awake; Start does
 * nothing.
 */
using Components.Contexts;
using Components.UI;
using UnityEngine;
using Components.Services.Locators;
using UnityEngine.UI;
using UnityEngine.Events;
using Components.Utilities;
using Components.Asynchronous;


public class SettingView : UIView
{
	private ResourcesViewLocator m_oViewLocator;
	private ApplicationContext m_oContext;
	protected override void Awake ()
	{
		m_oContext = ApplicationContext.Instance;
		// Looked up once in Awake, which runs before Start.
		m_oViewLocator = m_oContext.GetService<ResourcesViewLocator>();
	}

	protected override void Start()
	{
	}
}
