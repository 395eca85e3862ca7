/*
 * Turns the Galaxy sign-in callbacks into calls to three delegates given at construction: one for
 * success, one for failure with its reason, and one for lost authentication.
 */
using Galaxy.Api;

namespace MelbeVik.API.Galaxy
{
    class GalaxyAuthListener : IAuthListener
    {
        /// <summary>
        /// Each callback raises its event only when a handler is attached, so a null constructor
        /// argument makes that callback do nothing.
        /// </summary>
        private event GalaxyAuthEvent AuthSuccess;
        private event GalaxyAuthFailureEvent AuthFailure;
        private event GalaxyAuthEvent AuthLost;

        public GalaxyAuthListener(GalaxyAuthEvent onSuccess, GalaxyAuthFailureEvent onFailure, GalaxyAuthEvent onLost)
        {
            this.AuthSuccess += onSuccess;
            this.AuthFailure += onFailure;
            this.AuthLost += onLost;
        }

        public override void OnAuthSuccess()
        {
            this.AuthSuccess?.Invoke();
        }

        public override void OnAuthFailure(IAuthListener.FailureReason failureReason)
        {
            this.AuthFailure?.Invoke(failureReason);
        }

        public override void OnAuthLost()
        {
            this.AuthLost?.Invoke();
        }
    }
}
