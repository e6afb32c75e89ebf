/*
 * Drives the shop's carousel from the shop page: the first open sets it up once, and each open or
 * close resumes or pauses auto-scrolling.
 */
using UnityEngine;

public class ShopCarouselListener : MonoBehaviour {

	public ShopCarouselViewer Viewer;

	void Start () {
		ShopUIListener.Instance.PageListener.OnOpen += OpenShop;
		ShopUIListener.Instance.PageListener.OnClose += CloseShop;
	}

	private bool _hasInit;

	public void OpenShop() {
		if (!_hasInit) {
			_hasInit = true;
			Init();
		}
		Viewer.Carousel.ResumeAuto();
	}

	public void CloseShop() {
		Viewer.Carousel.PauseAuto();
	}

	public void Init() {
		// Banner clicks are wired and the featured items are set up only when carousel items
		// exist; the viewer's wait coroutine starts either way.
		if (IAPDataManager.CarouselItem != null && IAPDataManager.CarouselItem.Count > 0) {
			InitCallback();
			Viewer.SetUpFeatured(0, 1);
		}

		StartCoroutine(Viewer.WaitInitCarousel());
	}

	private void InitCallback() {
		for (int i = 0; i < Viewer.Items.Count; i++) {
			Viewer.Items[i].OnClicked += ClickBanner;
		}
	}

	private void ClickBanner(string code) {
		if (!IAPDataManager.GetCarouselItem(code).IsAvailable) {
			ErrorViewer.Instance.EnableBackButton();
			ErrorViewer.Instance.SetError("Produk ini hanya dapat dibeli 1 kali", 0);
			ErrorViewer.Instance.ActivateMenu();
			return;
		}
		ShopUIListener.Instance.BuyItem(code);
	}
}
