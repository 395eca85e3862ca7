/*
 * Exercises the community sign-in end to end: PreGraphicsInit starts it, the session token is then
 * polled from CommunityFactory.Community, and it must equal the Base64 of the encrypted app ticket
 * read from GalaxyInstance.User. All tests share one static community, so the signing-in tests
 * call Free afterwards. Other cases cover a refused sign-in that is retried, Free signing out and
 * shutting down, and an init failure reported as false.
 */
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
            // Polls every 20 ms until the deadline, and a token equal to the one from before the
            // sign-in is not accepted.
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

        /// <summary>
        /// The token carries the SDK's binary ticket whole, in Base64.
        /// </summary>
        private static void SignInAndAssertToken()
        {
            // Read before PreGraphicsInit so WaitForNewToken can tell the new token from one left
            // by an earlier test.
            String previous = CommunityFactory.Community.GetSessionToken();

            Assert.True(CommunityFactory.Community.PreGraphicsInit());
            String token = WaitForNewToken(previous);
            byte[] ticket = new byte[1024];
            uint size = 0;
            // The SDK reports the ticket length through size, so only the first size bytes of the
            // 1024-byte buffer are encoded below.
            GalaxyInstance.User().GetEncryptedAppTicket(ticket, 1024, ref size);
            // If no token arrived, token is null and this fails.
            Assert.Equal(Convert.ToBase64String(ticket, 0, (int)size), token);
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
            // Arms one connection failure, so this passes only if the community signs in again and
            // still gets a token within ten seconds.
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
            // Captured before Free, because after shutdown GalaxyInstance.User throws, as asserted
            // below.
            IUser user = GalaxyInstance.User();

            CommunityFactory.Community.Free();

            Assert.False(user.SignedIn());
            Assert.Throws<GalaxyInstance.Error>(() => GalaxyInstance.User());
        }

        [Fact]
        public void FailedInitAnswersFalse()
        {
            // Braces in the SDK's message are logged as text.
            GalaxyInstance.FailNextInit("refused {code: 3}");

            // PreGraphicsInit must return false rather than throw.
            Assert.False(CommunityFactory.Community.PreGraphicsInit());
        }
    }
}
