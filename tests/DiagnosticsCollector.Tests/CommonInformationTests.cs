/*
 * Checks ShareClass.PermissionGetByActionID against the static PermissionList it searches: when
 * several permissions share an action ID it must return the last one, and when none match, null.
 */
using System.Collections.Generic;
using CommonInformation;
using IUTUAAdapterLib;
using Xunit;

namespace DiagnosticsCollector.Tests
{
    public class CommonInformationTests
    {
        [Fact]
        public void PermissionGetByActionIDReturnsLastMatchOrNull()
        {
            Permission first = new Permission { ActionId = 7 };
            Permission last = new Permission { ActionId = 7 };
            ShareClass.PermissionList = new List<Permission> { first, new Permission { ActionId = 3 }, last };

            // Assert.Same is needed because both ActionId 7 entries look alike, so only reference
            // identity tells the last from the first.
            Assert.Same(last, ShareClass.PermissionGetByActionID(7));
            Assert.Null(ShareClass.PermissionGetByActionID(9));
        }
    }
}
