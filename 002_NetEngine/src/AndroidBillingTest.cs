using System;
using System.Collections.Generic;
using System.Text;
using Lantevan.IAP;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manual test screen that wires each button to one UnityIAP call and shows the latest callback
/// result in the status text.
/// </summary>
public class AndroidBillingTest : MonoBehaviour
{
    [SerializeField] private string skuID = "android.test.purchased";
    [SerializeField] private string subProductID = "android.test.purchased";
    public Button connectBtn;
    public Button purchaseBtn;
    public Button consumeBtn;
    public Button pendingProductsBtn;
    public Button pendingTransactionsBtn;
    public Button subsButton;
    public Button getSubsBtn;
    public Text status;
    private PurchaseResult _purchaseData;
    private List<PurchaseResult> _purchased;
    public TextAsset products;

    private void Start()
    {
        // Each line of the products asset is one product ID. A trailing newline adds an empty last
        // ID, and files saved with CRLF line endings keep a '\r' on each ID.
        var pids = products.text.Split('\n');

        Debug.Log(pids.Length);
        foreach (var p in pids)
        {
            Debug.Log(p + ":");
        }

        UnityIAP.onServiceConnected += () => { status.text = "Connected"; };
        UnityIAP.onPurchaseCompleted += (result) =>
        {
            status.text = "Purchase Compelted: " + result.productId;
            // The last completed purchase is kept so the Consume button has something to consume.
            _purchaseData = result;
        };
        UnityIAP.onPurchaseFailed += (code, result, err) =>
        {
            Debug.LogError("OnPurchaseFailed:" + code);
        };
        UnityIAP.onConsumeSuccess += (result) => { status.text = "Consume Success: " + result.productId; };
        UnityIAP.onConsumeFailed += ((code, result, err) => { status.text = "Consume Failed: " + code; });

        connectBtn.onClick.AddListener(() => { UnityIAP.Connect(); });

        purchaseBtn.onClick.AddListener(() => { UnityIAP.Purchase(skuID, string.Empty); });

        subsButton.onClick.AddListener(() => { UnityIAP.Purchase(subProductID, string.Empty); });
        
        getSubsBtn.onClick.AddListener(() =>
        {
            // The loop leaves _purchaseData on the last subscription returned, so Consume then
            // acts on that one. An empty result leaves _purchaseData unchanged.
            _purchased = new List<PurchaseResult>(UnityIAP.GetPurchases("subs"));
            status.text = "subs:" + _purchased.Count + "\n";
            foreach (var p in _purchased)
            {
                status.text += p.productId + ",";
                _purchaseData = p;
            }
        });

        consumeBtn.onClick.AddListener(() =>
        {
            // A purchase must first come from a completed purchase or from the subs query.
            if (_purchaseData == null)
            {
                Debug.LogError("Purchase data is null!!");
                return;
            }

            UnityIAP.Consume(_purchaseData);
        });

        pendingProductsBtn.onClick.AddListener(() =>
        {
            // Every ID from the products asset is queried as InApp, and the list is rebuilt on
            // each click.
            var list = new IAPConfig();
            foreach (var p in pids)
            {
                list.Add(new IAPConfigItem() { productID = p, type = ProductType.InApp });
            }

            // The builder is filled inside the callback, so the status changes only when the
            // response arrives.
            var builder = new StringBuilder();
            builder.AppendLine("Products:");

            UnityIAP.PendingProducts(list, (rsp) =>
            {
                foreach (var product in rsp.products)
                {
                    builder.AppendLine(product.title + ":" + product.priceLocale);
                }

                status.text = builder.ToString();
            });
        });

        pendingTransactionsBtn.onClick.AddListener(() =>
        {
            status.text = "PendingTransactions...";
            UnityIAP.PendingTransactions();
        });
    }
}
