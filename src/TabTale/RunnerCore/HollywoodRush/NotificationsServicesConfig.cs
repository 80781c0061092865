using System;

namespace TabTale.RunnerCore.HollywoodRush
{
    /// <summary>
    /// Currency payload sent with reward analytics events.
    /// </summary>
    [Serializable]
    public class VirtualCurrencyData
    {
        public int virtualCurrencyAmount;             // The amount of Virtual Currency rewarded in this transaction
        public string virtualCurrencyName;            // The "code" name of the product rewarded for the transaction
        public string virtualCurrencyType;            // The Virtual Currency used for the transaction

        /// <summary>
        /// The field order is amount, name, type. Reward code passes "EDGAR" or "COIN" as the name
        /// and "GRIND" as the type.
        /// </summary>
        public VirtualCurrencyData(int amount, string name, string type)
        {
            virtualCurrencyAmount = amount;
            virtualCurrencyName = name;
            virtualCurrencyType = type;
        }

        public override string ToString()
        {
            return string.Format("[VirtualCurrencyData] Amount: {0} Name: {1} Type: {2}", virtualCurrencyAmount, virtualCurrencyName, virtualCurrencyType);
        }


    }

    /// <summary>
    /// Item counterpart of VirtualCurrencyData for transaction events.
    /// </summary>
    [Serializable]
    public class TransactionItemData
    {
        public int itemAmount;             // The amount of each item rewarded iun the transaction
        public string itemName;            // The name of the item rewarded in the transaction
        public string itemType;            // The type of item rewarded in the transaction

        public TransactionItemData(int amount, string name, string type)
        {
            itemAmount = amount;
            itemName = name;
            itemType = type;
        }

        public override string ToString()
        {
            return string.Format("[TransactionItemData] Amount: {0} Name: {1} Type: {2}", itemAmount, itemName, itemType);
        }
    }


}
