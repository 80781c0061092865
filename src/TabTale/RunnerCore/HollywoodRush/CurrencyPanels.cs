/*
 * Shows hard currency in the oscars label and soft currency in the coins label. Start first makes
 * sure both currency entries exist, so that UpdateOscars and UpdateCoins can read .value without a
 * null entry. The button handlers add a fixed amount and refresh the matching label.
 */
using System;

using UnityEngine.UI;
using TabTale;
using TabTale.Analytics;

namespace TabTale.RunnerCore.HollywoodRush 
{
    public class CurrencyPanels : GameView
    {
        [Inject]
        public CurrencyStateModel currencyStateModel { get; set; }
        public Text oscarsAmount;
        public Text coinsAmount;
    	
        void Start()
        {
			base.Start();
            var currency = currencyStateModel.GetCurrency(Currency.Type.HARD);
            if(null == currency)
            {
                // Adding 0 creates the missing entry without changing any balance.
                currencyStateModel.IncreaseCurrency(Currency.Type.HARD, 0);
            }

            currency = currencyStateModel.GetCurrency(Currency.Type.SOFT);
            if (null == currency)
            {
                currencyStateModel.IncreaseCurrency(Currency.Type.SOFT, 0);
            }

            UpdateCoins();
            UpdateOscars();
        }

        public void UpdateOscars()
        {
            // Reads the current hard balance and writes it through FormatUtility's comma
            // formatting.
            oscarsAmount.text = FormatUtility.GetCommaFormatedPrice(currencyStateModel.GetCurrency(Currency.Type.HARD).value);
        }

        public void UpdateCoins()
        {
            coinsAmount.text = FormatUtility.GetCommaFormatedPrice(currencyStateModel.GetCurrency(Currency.Type.SOFT).value);
        }

        public void onButtonAddOscars()
        {
            // Each press adds 10 hard currency, while the coins button adds 5000 soft currency.
            currencyStateModel.IncreaseCurrency(Currency.Type.HARD, 10);
            UpdateOscars();
        }

        public void onButtonAddCoins()
        {
            currencyStateModel.IncreaseCurrency(Currency.Type.SOFT, 5000);
            UpdateCoins();
        }
    }
}
