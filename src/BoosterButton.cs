using UnityEngine;

/// <summary>
/// Attached to the GameObject of Booster button to propertly handle updates of booster parameters and purchase of booster
/// </summary>
public class BoosterButton : MonoBehaviour, IProductEvents
{
    /// <summary>
    /// Must match a product name known to ProductManager.
    /// </summary>
    public string m_productName;
    public UISprite m_progressBar;
    public UILabel m_priceLabel;

    /// <summary>
    /// Performs the request to purchase booster container upgrade
    /// </summary>
    void OnClick()
    {
        // Buys one level with coins; the result arrives through OnProductUpdated or
        // OnPurchaseFailed.
        ProductManager.instance.RequestPurchase(m_productName, E_Currency.Coins, 1);
    }

    /// <summary>
    /// Register to the ProductManager class to always receive updates about booster container level
    /// </summary>
    void OnEnable()
    {
        ProductManager.instance.RegisterObserver(this, m_productName);
        // Asks for the current state at once so the button shows the right level and price on
        // enable.
        ProductManager.instance.RequestUpdate(m_productName);
    }

    /// <summary>
    /// Unregister from the ProductManager class to stop receiving updates about booster container level
    /// </summary>
    void OnDisable()
    {
        ProductManager.instance.RemoveObserver(this, m_productName);
    }

    /// <summary>
    /// Called by ProductManager class when a product has been updated (could be related to this product or to all products if reason was BoughtMoney
    /// </summary>
    /// <param name="prodInfo">contains all product information</param>
    /// <param name="reason">explains why the callback has been called</param>
    public void OnProductUpdated(ProductInfo prodInfo, E_UpdateReason reason)
    {
        if (reason == E_UpdateReason.Update || reason == E_UpdateReason.BoughtCoins || reason == E_UpdateReason.BoughtMoney)
        {
            // Sprite names are built as "booster_progress_0" plus the level, so level 3 maps to
            // "booster_progress_03".
            m_progressBar.spriteName = "booster_progress_0" + prodInfo.level;
            // Thousands separator shown as a dot: 12500 becomes "12.500".
            m_priceLabel.text = prodInfo.cost.ToString("#,##0").Replace(",", ".");
        }
    }

    /// <summary>
    /// callback of purchase fail of a product
    /// </summary>
    /// <param name="reason">why the purchase has failed</param>
    public void OnPurchaseFailed(E_FailReason reason)
    {
        Debug.Log(reason);
    }

    /// <summary>
    /// callback function called when the specific product has reached the max level
    /// </summary>
    public void OnLeveledMaxLevelAchieved()
    {
        m_priceLabel.text = "Bought";
    }
}
