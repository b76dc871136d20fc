using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue C: first launch, login, main page.</summary>
    public class LaunchTests : GameTest
    {
        [Fact]
        public void FirstLaunchAgreesThenLogsInAsANewVisitor() {
            Launch();
            Until("Canvas/PrivacyAgreementDialog/PrivacyDlg");
            Click("Canvas/PrivacyAgreementDialog/PrivacyDlg/Agree");
            Until("Canvas/MainPage/Content/HomePage");
            Assert.Equal("1", Requests("/color/login").Single().Fields["login_type"]);
            Assert.Null(Find("Canvas/PrivacyAgreementDialog"));
        }
    }
}
