/*
 * Passes Galaxy operational state changes to one delegate, turning the raw unsigned state into
 * eOperationalState flags.
 */
using Galaxy.Api;

namespace MelbeVik.API.Galaxy
{
    class GalaxyOperationalStateListener : IOperationalStateChangeListener
    {
        private event GalaxyOperationalStateChanged OperationalStateChanged;

        public GalaxyOperationalStateListener(GalaxyOperationalStateChanged onStateChanged)
        {
            this.OperationalStateChanged += onStateChanged;
        }

        public override void OnOperationalStateChanged(uint operationalState)
        {
            // The cast keeps every bit, so bits other than the two named flags come through
            // without a name.
            OperationalStateChanged?.Invoke((eOperationalState)operationalState);
        }
    }
}
