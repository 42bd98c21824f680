/*
 * Holds the store products the billing code may sell, keyed by productID. Add returns the config
 * for chaining, and it logs and ignores a duplicate id, so the first item added is kept. GetItem
 * returns null for unknown ids. items returns a fresh list copy, which PendingProducts splits by
 * ProductType.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Lantevan.IAP
{
    public class IAPConfigItem
    {
        public string productID;
        public ProductType type;
    }

    public class IAPConfig
    {
        Dictionary<string, IAPConfigItem> _items = new Dictionary<string, IAPConfigItem>();

        public IAPConfig()
        {

        }

        public IAPConfig Add(IAPConfigItem item)
        {
            if (_items.ContainsKey(item.productID))
            {
                Debug.LogError("Already contains productID:" + item.productID);
                return this;
            }

            _items.Add(item.productID, item);
            return this;
        }

        public IAPConfigItem GetItem(string productID)
        {
            IAPConfigItem item;
            _items.TryGetValue(productID, out item);
            return item;
        }

        internal List<IAPConfigItem> items { get { return _items.Values.ToList(); } }
    }
}
