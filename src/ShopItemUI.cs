/*
 * Runs one product tile. Start binds the button and loads the ShopItem at itemIndex from
 * GameNetwork, and SetInfo fills its labels. A click buys the item, first asking for confirmation
 * when gems are exchanged for coins. During a purchase the shop shows its loading screen, and
 * after success it is held open until the collect animation ends.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopItemUI : MonoBehaviour
{
    public TextMeshProUGUI price_txt;
    public TextMeshProUGUI value_txt;
    public int itemIndex;
    ShopItem item;
    Button btn;
    private void Awake()
    {
        btn = GetComponent<Button>();
    }
    // Start is called before the first frame update
    void Start()
    {
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(OnClick);

        item = GameNetwork.GetShopItem(itemIndex);
        if (item != null)
        {
            SetInfo(item);
        }
    }
    /// <summary>
    /// Gem items show a dollar price and their count. Every other type shows count as a gem price
    /// with an inline gem sprite and count2 as the value.
    /// </summary>
    public void SetInfo(ShopItem shopItem)
    {
        if (shopItem.type == ShopItem.Type.Gem)
        {
            price_txt.text = "$" + shopItem.price.ToString();
            value_txt.text = Utility.SeparatThousands(shopItem.count);
        }
        else
        {
            price_txt.text = Utility.SeparatThousands(shopItem.count) + "<space=3><sprite name=\"gem\">";
            value_txt.text = Utility.SeparatThousands(shopItem.count2);
        }
    }
    public void OnClick()
    {

        if (item.type == ShopItem.Type.GemToCoin)
        {
            long gem = item.count;
            long coin = item.count2;
            // The confirmation appears only when GameNetwork reports enough gems; otherwise a
            // short warning is shown and nothing is bought.
            if (!GameNetwork.HasGems(gem))
            {

                MessageBox.ShowShortMessage("You don't have enough gem!", transform.position + Vector3.left, 2);
            }
            else
            {
                MessageBox.p.Show_CustomButton_Icon(ShareResource.GetSticker("lovecoin"), "Credit Exchange", string.Format("Change {0} Gems to {1} Coins", gem, coin), "Do IT!", "No!", () =>
                                                   {
                                                       Buy();
                                                   }, null);
            }
        }
        else
        {
            Buy();
        }

    }
    void Buy()
    {
        Shop.ShowLoading();
        item.Buy(OnBuySuccess, OnBuyFaild);
    }

    protected void OnBuySuccess()
    {
        Shop.HideLoading();
        // Locks the shop open during the reward animation, which shows count for Gem items and
        // count2 for the others; its completion callback unlocks the shop.
        Shop.ForceToBeOpen(true);
        if (item.type == ShopItem.Type.Gem)
        {
            UIResourceCollectManager.Make(transform, item.count, UIResourceCollectManager.Type.Gem, () =>
            {
                Shop.ForceToBeOpen(false);
            });
        }
        else
        {
            UIResourceCollectManager.Make(transform, item.count2, UIResourceCollectManager.Type.Coin, () =>
            {
                Shop.ForceToBeOpen(false);
            });
        }
    }
    public void OnBuyFaild(string reason)
    {
        Shop.HideLoading();
        MessageBox.ShowShortMessage(reason, transform.position, 3);
    }
}
