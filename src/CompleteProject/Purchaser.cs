/*
 * Sells and restores the game's skill and magic unlocks through Unity IAP. Start calls
 * InitializePurchasing, which registers 18 skill and 16 magic product ids as non-consumable and
 * hands this object to UnityPurchasing.Initialize. The store later calls back OnInitialized, which
 * fills the two static fields that buying, restoring and price lookups all read. BuySkill and
 * BuyMagic turn a 1-based number into a product id and go through BuyProductID. A completed
 * purchase comes back through ProcessPurchase into Purchased, which unlocks the item on SaveData
 * and refreshes the title menu, while RestorePurchases reports its outcome through ShowRestore's
 * dialog.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using CompleteProject;
using System;

namespace CompleteProject
{
	/// <summary>
	/// Acts as the IStoreListener passed to UnityPurchasing.Initialize, so the store's
	/// initialization, purchase and failure callbacks all arrive on this component.
	/// </summary>
	public class Purchaser : MonoBehaviour, IStoreListener {
		/// <summary>
		/// Product ids for the 18 skill unlocks. The numeric suffix matches the skill_id used by
		/// BuySkill and SkillPrice and the SaveData.BuySkillN method called in Purchased.
		/// </summary>
		public const string Product_Skill_01 = "jalvavia.dungeon_quest.skill_01";
		public const string Product_Skill_02 = "jalvavia.dungeon_quest.skill_02";
		public const string Product_Skill_03 = "jalvavia.dungeon_quest.skill_03";
		public const string Product_Skill_04 = "jalvavia.dungeon_quest.skill_04";
		public const string Product_Skill_05 = "jalvavia.dungeon_quest.skill_05";
		public const string Product_Skill_06 = "jalvavia.dungeon_quest.skill_06";
		public const string Product_Skill_07 = "jalvavia.dungeon_quest.skill_07";
		public const string Product_Skill_08 = "jalvavia.dungeon_quest.skill_08";
		public const string Product_Skill_09 = "jalvavia.dungeon_quest.skill_09";
		public const string Product_Skill_10 = "jalvavia.dungeon_quest.skill_10";
		public const string Product_Skill_11 = "jalvavia.dungeon_quest.skill_11";
		public const string Product_Skill_12 = "jalvavia.dungeon_quest.skill_12";
		public const string Product_Skill_13 = "jalvavia.dungeon_quest.skill_13";
		public const string Product_Skill_14 = "jalvavia.dungeon_quest.skill_14";
		public const string Product_Skill_15 = "jalvavia.dungeon_quest.skill_15";
		public const string Product_Skill_16 = "jalvavia.dungeon_quest.skill_16";
		public const string Product_Skill_17 = "jalvavia.dungeon_quest.skill_17";
		public const string Product_Skill_18 = "jalvavia.dungeon_quest.skill_18";

		/// <summary>
		/// Product ids for the 16 magic unlocks. The numeric suffix matches magic_id in BuyMagic
		/// and MagicPrice and the SaveData.BuyMagicN call in Purchased.
		/// </summary>
		public const string Product_Magic_01 = "jalvavia.dungeon_quest.magic_01";
		public const string Product_Magic_02 = "jalvavia.dungeon_quest.magic_02";
		public const string Product_Magic_03 = "jalvavia.dungeon_quest.magic_03";
		public const string Product_Magic_04 = "jalvavia.dungeon_quest.magic_04";
		public const string Product_Magic_05 = "jalvavia.dungeon_quest.magic_05";
		public const string Product_Magic_06 = "jalvavia.dungeon_quest.magic_06";
		public const string Product_Magic_07 = "jalvavia.dungeon_quest.magic_07";
		public const string Product_Magic_08 = "jalvavia.dungeon_quest.magic_08";
		public const string Product_Magic_09 = "jalvavia.dungeon_quest.magic_09";
		public const string Product_Magic_10 = "jalvavia.dungeon_quest.magic_10";
		public const string Product_Magic_11 = "jalvavia.dungeon_quest.magic_11";
		public const string Product_Magic_12 = "jalvavia.dungeon_quest.magic_12";
		public const string Product_Magic_13 = "jalvavia.dungeon_quest.magic_13";
		public const string Product_Magic_14 = "jalvavia.dungeon_quest.magic_14";
		public const string Product_Magic_15 = "jalvavia.dungeon_quest.magic_15";
		public const string Product_Magic_16 = "jalvavia.dungeon_quest.magic_16";

		/// <summary>
		/// Passed to the Google Play configuration in InitializePurchasing.
		/// </summary>
		private const string API_KEY_ANDROUD = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		
		/// <summary>
		/// Static, so it outlives this component and scene loads. It stays null until OnInitialized
		/// runs, and every store operation here reads it.
		/// </summary>
		private static IStoreController m_StoreController;
		/// <summary>
		/// Set together with m_StoreController in OnInitialized. RestorePurchases gets its store
		/// extension from it.
		/// </summary>
		private static IExtensionProvider m_StoreExtensionProvider;
        
		void Start()
		{
			// Checking the static controller keeps a second Purchaser, or one created after a
			// scene load, from starting a new initialization once the store has reported in.
			if (m_StoreController == null)
			{
				InitializePurchasing();
			}
		}

		public void InitializePurchasing()
		{
			// Returns early when the store is ready. A call made while an earlier initialization
			// is still pending passes this check, because the fields are only set in
			// OnInitialized.
			if (IsInitialized())
			{
				return;
			}
            
			// Builds the product catalog with the standard purchasing module, and the Google Play
			// configuration receives API_KEY_ANDROUD as its public key.
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			builder.Configure<IGooglePlayConfiguration>().SetPublicKey(API_KEY_ANDROUD);

			// Every id is registered as NonConsumable, so each unlock is a one-time purchase that
			// the store keeps for the account and that RestorePurchases can bring back.
			builder.AddProduct(Product_Skill_01, ProductType.NonConsumable);
			builder.AddProduct(Product_Skill_02, ProductType.NonConsumable);
			builder.AddProduct(Product_Skill_03, ProductType.NonConsumable);
			builder.AddProduct(Product_Skill_04, ProductType.NonConsumable);
			builder.AddProduct(Product_Skill_05, ProductType.NonConsumable);
			builder.AddProduct(Product_Skill_06, ProductType.NonConsumable);
			builder.AddProduct(Product_Skill_07, ProductType.NonConsumable);
			builder.AddProduct(Product_Skill_08, ProductType.NonConsumable);
			builder.AddProduct(Product_Skill_09, ProductType.NonConsumable);
			builder.AddProduct(Product_Skill_10, ProductType.NonConsumable);
			builder.AddProduct(Product_Skill_11, ProductType.NonConsumable);
			builder.AddProduct(Product_Skill_12, ProductType.NonConsumable);
			builder.AddProduct(Product_Skill_13, ProductType.NonConsumable);
			builder.AddProduct(Product_Skill_14, ProductType.NonConsumable);
			builder.AddProduct(Product_Skill_15, ProductType.NonConsumable);
			builder.AddProduct(Product_Skill_16, ProductType.NonConsumable);
			builder.AddProduct(Product_Skill_17, ProductType.NonConsumable);
			builder.AddProduct(Product_Skill_18, ProductType.NonConsumable);

			builder.AddProduct(Product_Magic_01, ProductType.NonConsumable);
			builder.AddProduct(Product_Magic_02, ProductType.NonConsumable);
			builder.AddProduct(Product_Magic_03, ProductType.NonConsumable);
			builder.AddProduct(Product_Magic_04, ProductType.NonConsumable);
			builder.AddProduct(Product_Magic_05, ProductType.NonConsumable);
			builder.AddProduct(Product_Magic_06, ProductType.NonConsumable);
			builder.AddProduct(Product_Magic_07, ProductType.NonConsumable);
			builder.AddProduct(Product_Magic_08, ProductType.NonConsumable);
			builder.AddProduct(Product_Magic_09, ProductType.NonConsumable);
			builder.AddProduct(Product_Magic_10, ProductType.NonConsumable);
			builder.AddProduct(Product_Magic_11, ProductType.NonConsumable);
			builder.AddProduct(Product_Magic_12, ProductType.NonConsumable);
			builder.AddProduct(Product_Magic_13, ProductType.NonConsumable);
			builder.AddProduct(Product_Magic_14, ProductType.NonConsumable);
			builder.AddProduct(Product_Magic_15, ProductType.NonConsumable);
			builder.AddProduct(Product_Magic_16, ProductType.NonConsumable);

			// Initialization is asynchronous. This call returns at once and the result arrives
			// later through OnInitialized or OnInitializeFailed, so purchases made before then
			// only log a not-initialized failure.
			UnityPurchasing.Initialize(this, builder);
		}

		public bool IsInitialized()
		{
			// Readiness needs both store objects and a price string for skill 1. The order of the
			// && checks matters: SkillPrice dereferences m_StoreController, so it is only reached
			// after the null checks pass.
			return m_StoreController != null && m_StoreExtensionProvider != null && SkillPrice (1) != null;
		}

		/// <summary>
		/// Maps a 1-based skill number to its product id and starts the purchase; for example,
		/// skill_id 7 selects Product_Skill_07. The outcome is delivered later through
		/// ProcessPurchase or OnPurchaseFailed.
		/// </summary>
		public void BuySkill(int skill_id)
		{
			// Only ids 1–18 assign a product id; any other value leaves this initial value in
			// place for BuyProductID.
			string productId = string.Empty;
			if (skill_id == 1) { productId = Product_Skill_01;  }
			if (skill_id == 2) { productId = Product_Skill_02;  }
			if (skill_id == 3) { productId = Product_Skill_03;  }
			if (skill_id == 4) { productId = Product_Skill_04;  }
			if (skill_id == 5) { productId = Product_Skill_05;  }
			if (skill_id == 6) { productId = Product_Skill_06;  }
			if (skill_id == 7) { productId = Product_Skill_07;  }
			if (skill_id == 8) { productId = Product_Skill_08;  }
			if (skill_id == 9) { productId = Product_Skill_09;  }
			if (skill_id == 10) { productId = Product_Skill_10;  }
			if (skill_id == 11) { productId = Product_Skill_11;  }
			if (skill_id == 12) { productId = Product_Skill_12;  }
			if (skill_id == 13) { productId = Product_Skill_13;  }
			if (skill_id == 14) { productId = Product_Skill_14;  }
			if (skill_id == 15) { productId = Product_Skill_15;  }
			if (skill_id == 16) { productId = Product_Skill_16;  }
			if (skill_id == 17) { productId = Product_Skill_17;  }
			if (skill_id == 18) { productId = Product_Skill_18;  }
			BuyProductID (productId);
		}

		/// <summary>
		/// Same mapping as BuySkill for the 16 magic products; for example, magic_id 3 selects
		/// Product_Magic_03.
		/// </summary>
		public void BuyMagic(int magic_id)
		{
			string productId = string.Empty;
			if (magic_id == 1) { productId = Product_Magic_01;  }
			if (magic_id == 2) { productId = Product_Magic_02;  }
			if (magic_id == 3) { productId = Product_Magic_03;  }
			if (magic_id == 4) { productId = Product_Magic_04;  }
			if (magic_id == 5) { productId = Product_Magic_05;  }
			if (magic_id == 6) { productId = Product_Magic_06;  }
			if (magic_id == 7) { productId = Product_Magic_07;  }
			if (magic_id == 8) { productId = Product_Magic_08;  }
			if (magic_id == 9) { productId = Product_Magic_09;  }
			if (magic_id == 10) { productId = Product_Magic_10;  }
			if (magic_id == 11) { productId = Product_Magic_11;  }
			if (magic_id == 12) { productId = Product_Magic_12;  }
			if (magic_id == 13) { productId = Product_Magic_13;  }
			if (magic_id == 14) { productId = Product_Magic_14;  }
			if (magic_id == 15) { productId = Product_Magic_15;  }
			if (magic_id == 16) { productId = Product_Magic_16;  }
			BuyProductID (productId);
		}

		/// <summary>
		/// Shared purchase path: it checks readiness, looks the id up in the store catalog and
		/// starts a purchase only for a product that exists and is available. Every failure is just
		/// logged, with no callback or dialog for the caller.
		/// </summary>
		void BuyProductID(string productId)
		{
			if (IsInitialized ())
			{
				// Looked up by the same ids that InitializePurchasing registered.
				Product product = m_StoreController.products.WithID(productId);

				if (product != null && product.availableToPurchase)
				{
					Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
					// Only opens the store's purchase flow; the item is granted later in
					// ProcessPurchase.
					m_StoreController.InitiatePurchase(product);
				}
				else
				{
					Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			}
			else
			{
				Debug.Log("BuyProductID FAIL. Not initialized.");
			}
		}

		/// <summary>
		/// Asks the store to replay earlier purchases. Restored items arrive through
		/// ProcessPurchase like new ones, so Purchased unlocks them again, while ShowRestore's
		/// dialog reports whether the restore call itself succeeded.
		/// </summary>
		public void RestorePurchases()
		{
			if (!IsInitialized())
			{
				Debug.Log("RestorePurchases FAIL. Not initialized.");
				return;
			}

			// On macOS and iOS the Apple extension's RestoreTransactions is used, and its callback
			// result chooses the OK or NG dialog.
			if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.IPhonePlayer) {
				Debug.Log("RestorePurchases started ...");

				// ios
				var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
				// This callback can run after RestorePurchases has returned; it passes the result
				// on to ShowRestore.
				apple.RestoreTransactions((result) => {
					Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
					if (result) { ShowRestore (true); }
					else { ShowRestore (false); }
				});
			} else if (Application.platform == RuntimePlatform.Android) {
				// The Android branch makes the same extension call and shows the same dialogs,
				// without the progress logs.
				var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
				apple.RestoreTransactions((result) => {
					if (result) { ShowRestore (true); }
					else { ShowRestore (false); }
				});
			}
			else { Debug.Log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);  ShowRestore (false);}
		}

		// --- IStoreListener
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			// Store callback after a successful initialization. Saving both objects in the static
			// fields is what lets IsInitialized pass and buying begin.
			Debug.Log("OnInitialized: PASS");
			m_StoreController = controller;
			m_StoreExtensionProvider = extensions;
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			// No retry is made here. IsInitialized stays false, so later buy and restore calls
			// only log failures.
			Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			// Called by the store for each completed or restored purchase, keyed by the product's
			// definition id.
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			Purchased (args.purchasedProduct.definition.id);
			// Purchased runs before this is returned. Complete tells the store the item has been
			// granted, so the transaction is finished and not delivered again.
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			// Only logged, with the store-specific id and the reason; nothing is shown to the
			// player.
			Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		}

		void Purchased(string id)
		{
			// Expects a SaveData object in the scene. The id is compared with every product
			// constant, and since they all differ, at most one BuyMagicN or BuySkillN call runs;
			// an unknown id unlocks nothing.
			SaveData data = FindObjectOfType<SaveData> ();
			if (string.Equals(id, Product_Magic_01)) { data.BuyMagic1 (); }
			if (string.Equals(id, Product_Magic_02)) { data.BuyMagic2 (); }
			if (string.Equals(id, Product_Magic_03)) { data.BuyMagic3 (); }
			if (string.Equals(id, Product_Magic_04)) { data.BuyMagic4 (); }
			if (string.Equals(id, Product_Magic_05)) { data.BuyMagic5 (); }
			if (string.Equals(id, Product_Magic_06)) { data.BuyMagic6 (); }
			if (string.Equals(id, Product_Magic_07)) { data.BuyMagic7 (); }
			if (string.Equals(id, Product_Magic_08)) { data.BuyMagic8 (); }
			if (string.Equals(id, Product_Magic_09)) { data.BuyMagic9 (); }
			if (string.Equals(id, Product_Magic_10)) { data.BuyMagic10 (); }
			if (string.Equals(id, Product_Magic_11)) { data.BuyMagic11 (); }
			if (string.Equals(id, Product_Magic_12)) { data.BuyMagic12 (); }
			if (string.Equals(id, Product_Magic_13)) { data.BuyMagic13 (); }
			if (string.Equals(id, Product_Magic_14)) { data.BuyMagic14 (); }
			if (string.Equals(id, Product_Magic_15)) { data.BuyMagic15 (); }
			if (string.Equals(id, Product_Magic_16)) { data.BuyMagic16 (); }
			
			if (string.Equals(id, Product_Skill_01)) { data.BuySkill1 (); }
			if (string.Equals(id, Product_Skill_02)) { data.BuySkill2 (); }
			if (string.Equals(id, Product_Skill_03)) { data.BuySkill3 (); }
			if (string.Equals(id, Product_Skill_04)) { data.BuySkill4 (); }
			if (string.Equals(id, Product_Skill_05)) { data.BuySkill5 (); }
			if (string.Equals(id, Product_Skill_06)) { data.BuySkill6 (); }
			if (string.Equals(id, Product_Skill_07)) { data.BuySkill7 (); }
			if (string.Equals(id, Product_Skill_08)) { data.BuySkill8 (); }
			if (string.Equals(id, Product_Skill_09)) { data.BuySkill9 (); }
			if (string.Equals(id, Product_Skill_10)) { data.BuySkill10 (); }
			if (string.Equals(id, Product_Skill_11)) { data.BuySkill11 (); }
			if (string.Equals(id, Product_Skill_12)) { data.BuySkill12 (); }
			if (string.Equals(id, Product_Skill_13)) { data.BuySkill13 (); }
			if (string.Equals(id, Product_Skill_14)) { data.BuySkill14 (); }
			if (string.Equals(id, Product_Skill_15)) { data.BuySkill15 (); }
			if (string.Equals(id, Product_Skill_16)) { data.BuySkill16 (); }
			if (string.Equals(id, Product_Skill_17)) { data.BuySkill17 (); }
			if (string.Equals(id, Product_Skill_18)) { data.BuySkill18 (); }

			// After unlocking, the title menu's skill view is refreshed when one is present; in
			// other scenes this step is skipped.
			TitleMenuScrollView playMenu = FindObjectOfType<TitleMenuScrollView> ();
			if (playMenu != null) { playMenu.ShowSkill (true); }
		}

		/// <summary>
		/// Returns the store's localized price text for skills 1–18 and null for any other number.
		/// It needs m_StoreController to be set, which is why IsInitialized tests the controller
		/// before calling here.
		/// </summary>
		public string SkillPrice(int skill_id)
		{
			if (skill_id == 1)  { return m_StoreController.products.WithStoreSpecificID (Product_Skill_01).metadata.localizedPriceString; }
			if (skill_id == 2)  { return m_StoreController.products.WithStoreSpecificID (Product_Skill_02).metadata.localizedPriceString; }
			if (skill_id == 3)  { return m_StoreController.products.WithStoreSpecificID (Product_Skill_03).metadata.localizedPriceString; }
			if (skill_id == 4)  { return m_StoreController.products.WithStoreSpecificID (Product_Skill_04).metadata.localizedPriceString; }
			if (skill_id == 5)  { return m_StoreController.products.WithStoreSpecificID (Product_Skill_05).metadata.localizedPriceString; }
			if (skill_id == 6)  { return m_StoreController.products.WithStoreSpecificID (Product_Skill_06).metadata.localizedPriceString; }
			if (skill_id == 7)  { return m_StoreController.products.WithStoreSpecificID (Product_Skill_07).metadata.localizedPriceString; }
			if (skill_id == 8)  { return m_StoreController.products.WithStoreSpecificID (Product_Skill_08).metadata.localizedPriceString; }
			if (skill_id == 9)  { return m_StoreController.products.WithStoreSpecificID (Product_Skill_09).metadata.localizedPriceString; }
			if (skill_id == 10) { return m_StoreController.products.WithStoreSpecificID (Product_Skill_10).metadata.localizedPriceString; }
			if (skill_id == 11) { return m_StoreController.products.WithStoreSpecificID (Product_Skill_11).metadata.localizedPriceString; }
			if (skill_id == 12) { return m_StoreController.products.WithStoreSpecificID (Product_Skill_12).metadata.localizedPriceString; }
			if (skill_id == 13) { return m_StoreController.products.WithStoreSpecificID (Product_Skill_13).metadata.localizedPriceString; }
			if (skill_id == 14) { return m_StoreController.products.WithStoreSpecificID (Product_Skill_14).metadata.localizedPriceString; }
			if (skill_id == 15) { return m_StoreController.products.WithStoreSpecificID (Product_Skill_15).metadata.localizedPriceString; }
			if (skill_id == 16) { return m_StoreController.products.WithStoreSpecificID (Product_Skill_16).metadata.localizedPriceString; }
			if (skill_id == 17) { return m_StoreController.products.WithStoreSpecificID (Product_Skill_17).metadata.localizedPriceString; }
			if (skill_id == 18) { return m_StoreController.products.WithStoreSpecificID (Product_Skill_18).metadata.localizedPriceString; }
			return null;
		}

		/// <summary>
		/// Magic counterpart of SkillPrice for numbers 1–16, returning null for other values; it
		/// also needs the controller to be set first.
		/// </summary>
		public string MagicPrice(int magic_id)
		{
			if (magic_id == 1)  { return m_StoreController.products.WithStoreSpecificID (Product_Magic_01).metadata.localizedPriceString; }
			if (magic_id == 2)  { return m_StoreController.products.WithStoreSpecificID (Product_Magic_02).metadata.localizedPriceString; }
			if (magic_id == 3)  { return m_StoreController.products.WithStoreSpecificID (Product_Magic_03).metadata.localizedPriceString; }
			if (magic_id == 4)  { return m_StoreController.products.WithStoreSpecificID (Product_Magic_04).metadata.localizedPriceString; }
			if (magic_id == 5)  { return m_StoreController.products.WithStoreSpecificID (Product_Magic_05).metadata.localizedPriceString; }
			if (magic_id == 6)  { return m_StoreController.products.WithStoreSpecificID (Product_Magic_06).metadata.localizedPriceString; }
			if (magic_id == 7)  { return m_StoreController.products.WithStoreSpecificID (Product_Magic_07).metadata.localizedPriceString; }
			if (magic_id == 8)  { return m_StoreController.products.WithStoreSpecificID (Product_Magic_08).metadata.localizedPriceString; }
			if (magic_id == 9)  { return m_StoreController.products.WithStoreSpecificID (Product_Magic_09).metadata.localizedPriceString; }
			if (magic_id == 10) { return m_StoreController.products.WithStoreSpecificID (Product_Magic_10).metadata.localizedPriceString; }
			if (magic_id == 11) { return m_StoreController.products.WithStoreSpecificID (Product_Magic_11).metadata.localizedPriceString; }
			if (magic_id == 12) { return m_StoreController.products.WithStoreSpecificID (Product_Magic_12).metadata.localizedPriceString; }
			if (magic_id == 13) { return m_StoreController.products.WithStoreSpecificID (Product_Magic_13).metadata.localizedPriceString; }
			if (magic_id == 14) { return m_StoreController.products.WithStoreSpecificID (Product_Magic_14).metadata.localizedPriceString; }
			if (magic_id == 15) { return m_StoreController.products.WithStoreSpecificID (Product_Magic_15).metadata.localizedPriceString; }
			if (magic_id == 16) { return m_StoreController.products.WithStoreSpecificID (Product_Magic_16).metadata.localizedPriceString; }
			return null;
		}

		/// <summary>
		/// Shows a one-button result dialog for RestorePurchases. The center button gets the YES
		/// label, the left and right buttons are hidden, and sucess selects the Restore_OK or
		/// Restore_NG title and text. OnClickButton is registered to close it, and a GameMenu must
		/// be present in the scene.
		/// </summary>
		public void ShowRestore(bool sucess)
		{
			GameMenu menu = FindObjectOfType<GameMenu> ();
			menu.dialog.SetDialogButtonC (true, TextManager.GetButtonText(TextManager.Button.YES));
			menu.dialog.SetDialogButtonL (false, null);
			menu.dialog.SetDialogButtonR (false, null);
			if (sucess) {
				menu.dialog.SetText (TextManager.GetMessageTitle(TextManager.Message.Restore_OK), TextManager.GetMessageDescription(TextManager.Message.Restore_OK));
			} else {
				menu.dialog.SetText (TextManager.GetMessageTitle(TextManager.Message.Restore_NG), TextManager.GetMessageDescription(TextManager.Message.Restore_NG));
			}
			Dialog.OnClicked onClicked = new Dialog.OnClicked (OnClickButton);
			menu.dialog.ShowDialog (onClicked);

			// Afterwards the GameMenu's indicator is hidden, if a GameMenu is found.
			GameMenu back_menu = FindObjectOfType<GameMenu> ();
			if (back_menu != null) { back_menu.HideIndicator (); }
		}

		public void OnClickButton(Dialog.ClickResult resutl)
		{
			// Any click result closes the dialog; resutl is not inspected.
			GameMenu menu = FindObjectOfType<GameMenu> ();
			menu.dialog.CloseDialog ();
		}
	}
}
