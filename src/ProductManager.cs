using UnityEngine;
using System.Collections.Generic;

public enum E_UpdateReason { Update, BoughtCoins, BoughtMoney }
public enum E_FailReason { NotEnoughCoins }
public enum E_Currency { Coins }

public interface IProductEvents
{
    void OnProductUpdated(ProductInfo prodInfo, E_UpdateReason reason);
    void OnPurchaseFailed(E_FailReason reason);
    void OnLeveledMaxLevelAchieved();
}

/// <summary>
/// A product's level, and the coin cost of its next level (0 at the max level).
/// </summary>
public class ProductInfo
{
    public int level;
    public int cost;
}

/// <summary>
/// A product as set in the inspector: the coin cost of each level; its max level is their count.
/// </summary>
[System.Serializable()]
public class Product
{
    public string m_name;
    public int[] m_costs;
}

/// <summary>
/// Sells product levels for coins. Levels and the coin balance are kept in PlayerPrefs, a level
/// under the product's name and the balance under "Coins".
/// </summary>
public class ProductManager : MonoBehaviour
{
    public static ProductManager instance;
    public Product[] m_products = new Product[0];

    private Dictionary<string, List<IProductEvents>> m_observers = new Dictionary<string, List<IProductEvents>>();

    void Awake()
    {
        instance = this;
    }

    public void RegisterObserver(IProductEvents observer, string productName)
    {
        Observers(productName).Add(observer);
    }

    public void RemoveObserver(IProductEvents observer, string productName)
    {
        Observers(productName).Remove(observer);
    }

    public void RequestUpdate(string productName)
    {
        Notify(Find(productName), E_UpdateReason.Update);
    }

    public void RequestPurchase(string productName, E_Currency currency, int levels)
    {
        Product product = Find(productName);
        int level = PlayerPrefs.GetInt(productName, 0);
        if (level >= product.m_costs.Length)
        {
            Observers(productName).ForEach(o => o.OnLeveledMaxLevelAchieved());
            return;
        }

        int newLevel = Mathf.Min(level + levels, product.m_costs.Length);
        int cost = 0;
        for (int i = level; i < newLevel; ++i)
            cost += product.m_costs[i];

        int coins = PlayerPrefs.GetInt("Coins", 0);
        if (coins < cost)
        {
            Observers(productName).ForEach(o => o.OnPurchaseFailed(E_FailReason.NotEnoughCoins));
            return;
        }

        PlayerPrefs.SetInt("Coins", coins - cost);
        PlayerPrefs.SetInt(productName, newLevel);
        Notify(product, E_UpdateReason.BoughtCoins);
    }

    /// <summary>
    /// Sends the product's state to its observers, and the max level when it is reached.
    /// </summary>
    void Notify(Product product, E_UpdateReason reason)
    {
        int level = PlayerPrefs.GetInt(product.m_name, 0);
        bool max = level >= product.m_costs.Length;
        ProductInfo info = new ProductInfo { level = level, cost = max ? 0 : product.m_costs[level] };
        foreach (IProductEvents observer in Observers(product.m_name).ToArray())
        {
            observer.OnProductUpdated(info, reason);
            if (max)
                observer.OnLeveledMaxLevelAchieved();
        }
    }

    Product Find(string productName)
    {
        return System.Array.Find(m_products, p => p.m_name == productName);
    }

    List<IProductEvents> Observers(string productName)
    {
        if (!m_observers.ContainsKey(productName))
            m_observers[productName] = new List<IProductEvents>();
        return m_observers[productName];
    }
}
