using Galaxy.Api;
using MelbeVik.API;
using System;
using System.Threading;
using Xunit;

namespace MelbeVik.Tests
{
    public class CommunityTests
    {
        /// <summary>
        /// Each sign-in brings a new ticket; null when none arrives within ten seconds.
        /// </summary>
        private static String WaitForNewToken(String previous)
        {
            for (DateTime end = DateTime.UtcNow.AddSeconds(10); DateTime.UtcNow < end; Thread.Sleep(20))
            {
                String token = CommunityFactory.Community.GetSessionToken();

                if (token != null && token != previous)
                {
                    return token;
                }
            }

            return null;
        }

        private static void SignInAndAssertToken()
        {
            String previous = CommunityFactory.Community.GetSessionToken();

            Assert.True(CommunityFactory.Community.PreGraphicsInit());
            Assert.NotNull(WaitForNewToken(previous));
        }

        [Fact]
        public void SignInHandsOutTheAppTicketAsSessionToken()
        {
            try
            {
                SignInAndAssertToken();
                Assert.Equal("galaxy", CommunityFactory.Community.CommunityID);
            }
            finally
            {
                CommunityFactory.Community.Free();
            }
        }

        [Fact]
        public void RefusedSignInIsRetried()
        {
            GalaxyInstance.FailNextSignIn(IAuthListener.FailureReason.CONNECTION_FAILURE);

            try
            {
                SignInAndAssertToken();
            }
            finally
            {
                CommunityFactory.Community.Free();
            }
        }

        [Fact]
        public void FreeSignsOutAndShutsDown()
        {
            SignInAndAssertToken();
            IUser user = GalaxyInstance.User();

            CommunityFactory.Community.Free();

            Assert.False(user.SignedIn());
            Assert.Throws<GalaxyInstance.Error>(() => GalaxyInstance.User());
        }

        [Fact]
        public void FailedInitAnswersFalse()
        {
            GalaxyInstance.FailNextInit();

            Assert.False(CommunityFactory.Community.PreGraphicsInit());
        }
    }
}
