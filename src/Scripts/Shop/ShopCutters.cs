/*
 * Cutter shop screen: on enable it builds one table per entry in GameManager's przecinaki list,
 * spaced shopsSpacing apart, and sets the swiper to page through them. Swiping, next/prev and
 * SelectTable all lead into SetActiveCutter, which updates the name, the position indicator and
 * the unlock button. Clicks on the item or button select an unlocked cutter, leave the shop, or
 * open the buy popup for a locked one; after an unlock, RefreshItems re-syncs every table's lock
 * state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShopCutters : Shop 
{
	[Header("Widgets")]
	public UnityEngine.UI.Text currentItemNameText;
	public ShopCurrentItemIndicator currentIndicator;
	public GameObject buyAllButton;

	[Header("Tables")]
	public RectTransform tablesRoot;
	public ShopTable shopTablePrefab;
	
	[Header("Other")]
	public TouchSwiper swiper;
	public Przecinak activeCutter;	
	public float shopsSpacing = 1000f;

	// collections
	List<ShopTable> tables = new List<ShopTable> ();

	public void SetCurrentItemName( string text )
	{
		currentItemNameText.text = text;
	}

	private void ClearTransform( Transform trans )
	{
		for (int i = trans.childCount - 1; i >= 0; i--) {
			Destroy(trans.GetChild(i).gameObject);
		}
	}

	public void GoToCutter( Przecinak cutter, bool autoSelect )
	{
		// Matches by shopID rather than reference, so a copied cutter still finds its index; -1
		// means no match and nothing happens.
		int id = GameManager.findSelf.przecinaki.FindIndex (x => x.shopID == cutter.shopID);
		if (id != -1) {
			// select przecinak
			if (autoSelect) {
				// Only one cutter stays selected: all are cleared before this one is set.
				GameManager.UnselectAllCutters ();
				GameManager.SetItemSelected (cutter.shopID, true);				
			}
			swiper.GoToPage(id);
		}
	}

	private void SetActiveCutter( Przecinak cutter )
	{
		this.activeCutter = cutter;
		
		SetCurrentItemName(cutter.shopName);
		// The indicator counts from 1, so the first cutter shows as 1.
		currentIndicator.SetCurrentItem( (GameManager.findSelf.przecinaki.IndexOf( cutter ) + 1) );
		
		// Selected for the chosen owned cutter, Unlocked for other owned ones, and the diamond
		// cost for locked ones.
		if (GameManager.IsItemUnlocked (cutter.shopID)) {
			if( GameManager.IsItemSelected( cutter.shopID ) )
				unlockButton.SetStateSelected();
			else
				unlockButton.SetStateUnlocked();
		} else {
            unlockButton.SetStateUnlockNow(cutter.shopDiamondsCost);
		}
	}

	private void SpawnTables()
	{		
		// clear collections
		tables.Clear ();
		// clear transform
		ClearTransform (tablesRoot);
		// reposition
		tablesRoot.anchoredPosition = Vector2.zero;

		// spawn
		List<Przecinak> cutters = GameManager.findSelf.przecinaki;
		
		// Table i sits at x = i * shopsSpacing, so with 1000 the third table is at 2000, matching
		// swiper.pageWidth.
		for (int i = 0; i < cutters.Count; i++) {			
			Przecinak cutter = cutters[i];
			ShopTable table = Instantiate(shopTablePrefab);			
			tables.Add(table);
			
			table.rectTransform.SetParent(tablesRoot, false);
			table.rectTransform.anchoredPosition = new Vector2(i * shopsSpacing, 360);
			
			// The table holds an instance of the cutter flagged as showcase, not the list entry
			// itself.
			Przecinak item = Instantiate(cutter);
			item.showcase = true;
			
			table.AttachItem (item);
			
			if (GameManager.IsItemUnlocked (cutter.shopID)) {					
				table.UnlockItem ();
				
			} else {					
				table.LockItem ();
			}
		}
	}

	public void SelectNextTable(){
		int tableID = GameManager.findSelf.przecinaki.IndexOf (this.activeCutter);
		
		// Stops at the last cutter; there is no wrap-around.
		if (tableID < GameManager.findSelf.przecinaki.Count - 1) {
			++tableID;
			SetActiveCutter( GameManager.findSelf.przecinaki[tableID] );
		}
	}

	public void SelectPrevTable(){
		int tableID = GameManager.findSelf.przecinaki.IndexOf (this.activeCutter);
		
		if (tableID > 0) {
			--tableID;
			SetActiveCutter( GameManager.findSelf.przecinaki[tableID] );
		}
	}

	public void SelectTable(int index){
		if( index >= 0 && index < GameManager.findSelf.przecinaki.Count ){
			SetActiveCutter( GameManager.findSelf.przecinaki[index] );
		}
	}

	void OnSwiperPageChanged( int page ){		
		int tableID = GameManager.findSelf.przecinaki.IndexOf (this.activeCutter);		
		// Skips the update when the page already matches the active cutter.
		if( tableID != page ){
			SelectTable( page );				
		}
	}
	
	public void OnItemClicked(){
		if (GameManager.IsItemUnlocked (activeCutter.shopID)) {
			if (!GameManager.IsItemSelected(activeCutter.shopID)) {
				GameManager.UnselectAllCutters ();	
				GameManager.SetItemSelected (activeCutter.shopID, true);
				unlockButton.SetStateSelected ();
			}
		} else {					
			ShopManager.ShowPopup_BuyNewItem( activeCutter, this, true );
		}
	}
	
	public void OnUnlockButtonPressed()
	{
		if (GameManager.IsItemUnlocked (activeCutter.shopID)) {
			
			if( GameManager.IsItemSelected( activeCutter.shopID ) ){
				
				// Pressing on the selected cutter leaves the shop, and from the main menu also
				// starts play.
				if( GameManager.IsMainMenuLoaded() ){
					ShopManager.findSelf.OnReturnButtonClicked();
					MenusManager.findSelf.OnPlayButtonClicked();					
				} else {
					ShopManager.findSelf.OnReturnButtonClicked();
				}
				
			} else {
				GameManager.UnselectAllCutters ();	
				GameManager.SetItemSelected (activeCutter.shopID, true);
				unlockButton.SetStateSelected ();
			}
		} else {					
			ShopManager.ShowPopup_BuyNewItem( activeCutter, this, true );
		}
	}
	
	public override void RefreshItems ()
	{
		foreach (var table in tables) {
			if (GameManager.IsItemUnlocked (table.item.shopID))
				table.UnlockItem ();
			else
				table.LockItem ();
		}

		if( activeCutter != null )
			SetActiveCutter (activeCutter);
	}
		
	public void UpdateTables()
	{
		foreach (var table in tables) {
			if (GameManager.IsItemUnlocked (table.item.shopID))
				table.UnlockItem ();
			else
				table.LockItem ();
		}
		
		if( activeCutter != null )
			SetActiveCutter (activeCutter);
	}
	
	private void OnEnable()
	{		
		currentIndicator.SetMaxItems (GameManager.findSelf.przecinaki.Count);
		SpawnTables ();

		// Always opens on the first cutter, so the list must not be empty.
		SetActiveCutter (GameManager.findSelf.przecinaki[0]);

		swiper.pageWidth = shopsSpacing;
		swiper.pages = GameManager.findSelf.przecinaki.Count;
		// Subscribed here and removed in OnDisable, so repeated enables do not stack handlers.
		swiper.OnPageChanged += OnSwiperPageChanged;
	}

	private void OnDisable()
	{
		swiper.OnPageChanged -= OnSwiperPageChanged;
	}
}
