// Stand-in for the maker's framework store (not available here): buying items and upgrade levels
// with currency, and real-money items through the billing service, a paid one handed to the game's store resolver;
// IAP products from iap_config.
using System.Collections.Generic;
using System.Linq;
using RSG;

namespace TabTale
{
    /// <summary>
    /// The outcome of a store or billing call.
    /// </summary>
    public enum GameServiceResult
    {
        Success,
        Failed
    }

    /// <summary>
    /// The store's record of a paid purchase.
    /// </summary>
    public class PurchasedItemData
    {
        public string receipt;
        public string transactionId;
    }

    /// <summary>
    /// The billing service's answer to a purchase.
    /// </summary>
    public class PurchaseIAPResult
    {
        public const GameServiceResult SUCCESS = GameServiceResult.Success;

        public GameServiceResult result;
        public PurchasedItemData purchasedItem;
    }

    /// <summary>
    /// Why a purchase did or did not go through.
    /// </summary>
    public enum BuyItemResultCode
    {
        Success,
        InsufficientCurrency,
        Failed
    }

    /// <summary>
    /// The store's answer; purchaseIAPResult is set only for real-money items.
    /// </summary>
    public class BuyItemResult
    {
        public BuyItemResultCode resultCode;
        public PurchaseIAPResult purchaseIAPResult;
    }

    /// <summary>
    /// Buys items and item group levels.
    /// </summary>
    public interface IStoreManager
    {
        IPromise<BuyItemResult> BuyItem(string itemConfigId);

        IPromise<BuyItemResult> BuyItemGroup(string itemGroupConfigId);
    }

    /// <summary>
    /// Items with an iapConfigId are paid through billing and, once paid, handed to the game's ITTStoreResolver
    /// (set up once, with the store) to credit; the others are paid with their costs and handed out by
    /// RewardService.GrantItem. A group is either a pack (the PackCost item whose itemTypeKey
    /// names it is bought) or a ladder of levels, where the level after the highest owned one is
    /// bought and put in use.
    /// </summary>
    public class StoreManager : IStoreManager
    {
        [Inject]
        public ItemConfigModel itemConfigModel { get; set; }

        [Inject]
        public ItemGroupConfigModel itemGroupConfigModel { get; set; }

        [Inject]
        public IAPConfigModel iapConfigModel { get; set; }

        [Inject]
        public CurrencyStateModel currencyStateModel { get; set; }

        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }

        [Inject]
        public IBillingService billingService { get; set; }

        [Inject]
        public RewardService rewardService { get; set; }

        [Inject]
        public ITTStoreResolver storeResolver { get; set; }

        [PostConstruct]
        public void PostConstruct()
        {
            storeResolver.Init();
        }

        public IPromise<BuyItemResult> BuyItem(string itemConfigId)
        {
            ItemConfigData item = itemConfigModel.GetItem(itemConfigId);
            Promise<BuyItemResult> promise = new Promise<BuyItemResult>();
            if (string.IsNullOrEmpty(item.iapConfigId))
            {
                promise.Resolve(Pay(item, false));
                return promise;
            }
            billingService.PurchaseItem(iapConfigModel.GetIAPId(item.iapConfigId)).Done(purchase =>
            {
                BuyItemResult result = new BuyItemResult { resultCode = BuyItemResultCode.Failed, purchaseIAPResult = purchase };
                if (purchase.result == GameServiceResult.Success)
                {
                    storeResolver.OnPurchaseSuccesfullResolve(item.iapConfigId);
                    result.resultCode = BuyItemResultCode.Success;
                }
                promise.Resolve(result);
            });
            return promise;
        }

        public IPromise<BuyItemResult> BuyItemGroup(string itemGroupConfigId)
        {
            ItemConfigData pack = itemConfigModel.GetAllItems().FirstOrDefault(i => i.itemType == ItemType.PackCost && i.itemTypeKey == itemGroupConfigId);
            if (pack != null)
            {
                return BuyItem(pack.id);
            }
            List<string> levels = itemGroupConfigModel.GetGroup(itemGroupConfigId).items;
            int next = levels.FindLastIndex(id => inventoryStateModel.GetItem(id) != null) + 1;
            Promise<BuyItemResult> promise = new Promise<BuyItemResult>();
            promise.Resolve(next < levels.Count ? Pay(itemConfigModel.GetItem(levels[next]), true) : new BuyItemResult { resultCode = BuyItemResultCode.Failed });
            return promise;
        }

        private BuyItemResult Pay(ItemConfigData item, bool putInUse)
        {
            if (!item.costs.All(currencyStateModel.SufficientCurrency))
            {
                return new BuyItemResult { resultCode = BuyItemResultCode.InsufficientCurrency };
            }
            foreach (GameElementData cost in item.costs)
            {
                currencyStateModel.DecreaseCurrency(cost);
            }
            rewardService.GrantItem(item);
            if (putInUse)
            {
                inventoryStateModel.SetItemInUse(item.id);
            }
            return new BuyItemResult { resultCode = BuyItemResultCode.Success };
        }
    }

    /// <summary>
    /// One real-money product of iap_config; productId is the store's id when it differs from id.
    /// </summary>
    public class IAPConfigData : IConfigData
    {
        public string id;
        public string productId;

        public string GetTableName()
        {
            return "iap_config";
        }

        public string GetId()
        {
            return id;
        }
    }

    /// <summary>
    /// The real-money product table.
    /// </summary>
    public class IAPConfigModel : ConfigModel<IAPConfigData>
    {
        public IAPConfigData GetIAP(string id)
        {
            return GetConfig(id);
        }

        /// <summary>
        /// The store's product id of an IAP config.
        /// </summary>
        public string GetIAPId(string id)
        {
            IAPConfigData iap = GetConfig(id);
            return iap == null || string.IsNullOrEmpty(iap.productId) ? id : iap.productId;
        }
    }
}
