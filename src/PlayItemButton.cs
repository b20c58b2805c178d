/*
 * Drives an in-game item button. Each frame it reads the item's stock, dims the button and shows a
 * coin price when none are left, and watches for a press and release on its plus button. The
 * release then buys one item with coins or opens the coin purchase dialog.
 */
using UnityEngine;
using TMPro;

public class PlayItemButton : MonoBehaviour {
	public GameItem.ItemType	item_type = GameItem.ItemType.remove_one_flower;
	public int					item_count;
	public bool 				isEnable = true;
	public SpriteRenderer 		backgroundImage;
	public TextMeshPro			currentCount;
	public GameObject			plusButton;
	public GameObject			PriceBar;
	public TextMeshPro			PriceText;
	bool						isClickedItem = false;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		UpdateItem ();
		OnClickPlusButton ();
	}

	void UpdateItem(){
		item_count = GameSetting.GetItemCount (item_type);
		// With no stock the button is dimmed to half alpha and disabled, and it shows the price in
		// place of a count.
		if (item_count <= 0) {
			plusButton.SetActive(true);
			PriceBar.SetActive(true);
			PriceText.text = GameSetting.GetItemPriceForCoin(item_type).ToString();
			currentCount.gameObject.SetActive (false);
			Material mat = backgroundImage.GetComponent<Renderer>().material;
			mat.color = new Color(1, 1, 1, 0.5f);
			backgroundImage.GetComponent<Renderer>().material = mat;
			isEnable = false;
		} else {
			plusButton.SetActive(false);
			PriceBar.SetActive(false);
			currentCount.gameObject.SetActive (true);
			currentCount.text = item_count.ToString();
			Material mat = backgroundImage.GetComponent<Renderer>().material;
			// Even with stock, the item stays disabled while the board holds fewer than 4 flowers.
			if(GamePlaySetting.gameBoard.GetFlowerCount() < 4){
				mat.color = new Color(1, 1, 1, 0.5f);
				backgroundImage.GetComponent<Renderer>().material = mat;
				isEnable = false;
			}
			else{
				mat.color = new Color(1, 1, 1, 1);
				backgroundImage.GetComponent<Renderer>().material = mat;
				isEnable = true;
			}
		}
	}

	void OnClickPlusButton(){
		// A purchase takes two frames. The press must hit this button's own plus object among all
		// "PlusButton"-tagged colliders under the pointer, and the release completes it wherever
		// it lands.
		if (Input.GetMouseButtonDown (0) && !isClickedItem) {
			Ray ray;
			Vector3 origin_position = Input.mousePosition;
			ray = Camera.main.ScreenPointToRay(origin_position);
			RaycastHit2D[] hit = Physics2D.RaycastAll(ray.origin, Vector2.zero);
			foreach (RaycastHit2D h in hit) {
				if(h.collider != null && h.collider.tag == "PlusButton"){
					if(plusButton.gameObject == h.collider.gameObject){
					isClickedItem = true;
					return;
					}
				}
			}
		} else if (Input.GetMouseButtonUp (0) && isClickedItem) {
			if(GameSetting.CanPurchaseItemUsingCoin(item_type)){
				SoundManager.PlaySound(SoundIndex.SoundIdx.button_use_coins);
				Singleton<GameManager>.Instance.PurchasePlayingGameItemUsingCoin(item_type);
				GameObject.FindObjectOfType<GamePlayManager>().UpdateCoinData();
			}
			else{ 
				SoundManager.PlaySound(SoundIndex.SoundIdx.button_click);
				PurchaseDialog purchaseCoinDialog = GameObject.FindObjectOfType<GamePlayManager>().purchaseCoinDialog;
				if(purchaseCoinDialog != null){
					purchaseCoinDialog.ShowDialog();
				}
			}
			// Cleared after either outcome so the next press starts afresh.
			isClickedItem = false;
		}


	}
}
