/*
 * Fills a ShopItem from an IAP offer. It sets the id and the first reward's quantity, the store
 * price when MyIAP knows the product, the bonus and limited-offer state, the timer text, and an
 * icon download.
 */
using Renvetra.Framework.Purchasing.Item;
using UnityEngine;

public class OfferViewer : MonoBehaviour
{
	public GameObject Container;

	public UIPlayTween OpenTween, CloseTween;
	
	public ShopItem Item;

	public GameObject Loading;

	public void SetOffer(IAPProduct product)
	{
		Item.SetId(product.CodeIAP);
		// Reads Reward[0], so the product needs at least one reward.
		Item.SetQty(product.Reward[0].Num);

		PurchasingItem localItem = MyIAP.Instance.GetItem(product.CodeIAP);
		// Without a local store item, the price shown stays as it was.
		if(localItem != null)
			Item.SetPrice(localItem.Metadata.Currency, localItem.Metadata.PriceString);
		
		if (!string.IsNullOrEmpty(product.BonusTxt))
		{
			Item.SetLimitedOffer(true);
			Item.SetBonus(product.BonusTxt);
		}
		else
		{
			Item.SetLimitedOffer(false);
		}

		if (!string.IsNullOrEmpty(product.Timer))
		{
			Item.SetTimer(product.Timer);
		}
		else
		{
			// Passes an empty timer string to clear any previous timer.
			Item.SetTimer(string.Empty);
		}

		if (!string.IsNullOrEmpty(product.IconLink))
		{
			Item.DownloadIcon(product.IconLink);
		}
	}
}
