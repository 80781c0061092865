// Stand-in for the maker's rate-us service (framework and app store not available here): choosing Rate opens the
// store page.
using System;
using UnityEngine;

namespace TabTale.Services.RateUs
{
    /// <summary>
    /// The player's answer to the rate-us dialog.
    /// </summary>
    public enum RateUsDialogResult
    {
        Close,
        Later,
        Rate
    }
}

namespace TabTale
{
    using TabTale.Services.RateUs;

    /// <summary>
    /// Takes the rate-us dialog's answer.
    /// </summary>
    public interface IRateUsService
    {
        void DialogResultEvent(RateUsDialogResult result, bool neverAskAgain);
    }

    /// <summary>
    /// On Rate, opens the store page named by the general parameter "rateUsUrl".
    /// </summary>
    public class RateUsService : IRateUsService
    {
        [Inject]
        public GeneralParameterConfigModel generalParameters { get; set; }

        public void DialogResultEvent(RateUsDialogResult result, bool neverAskAgain)
        {
            if (result == RateUsDialogResult.Rate)
            {
                Application.OpenURL(generalParameters.GetString("rateUsUrl", "store://rate"));
            }
        }
    }

    /// <summary>
    /// Saved rate-us state.
    /// </summary>
    public class RateUsStateData : IStateData
    {
        public long lastDisplayedTicks;

        public string GetStateName()
        {
            return "rateUsState";
        }
    }

    /// <summary>
    /// When the rate-us dialog was last shown, saved on each change.
    /// </summary>
    public class RateUsStateModel : StateModel<RateUsStateData>
    {
        public DateTime LastDisplayed
        {
            set
            {
                _data.lastDisplayedTicks = value.Ticks;
                Save();
            }
        }
    }
}
