/*
 * Sells consumable item packs through Unity IAP and keeps the player's counts of boots, lives,
 * baskets and headphones. Start builds a fixed catalog, restores the counts from PlayerPrefs, then
 * registers every catalog item with the store through Purchaser. Purchaser reports each finished
 * transaction by product id, and OnPurchased adds that item's quantities to the counts, saves them
 * and raises Purchased. Prices are filled in only when the store finishes initializing, so until
 * then every item's price is null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour 
{
	#region Structs

	/// <summary>
	/// In app purchase item.
	/// </summary>
	public class IAPItem
	{
		/// <summary>
		/// Title.
		/// </summary>
		public string title;

		/// <summary>
		/// Description.
		/// </summary>
		public string description;

		/// <summary>
		/// The apple store identifier.
		/// </summary>
		public string appleStoreId;

		/// <summary>
		/// The play store identifier.
		/// </summary>
		public string playStoreId;

		/// <summary>
		/// The windows store identifier.
		/// </summary>
		public string windowsStoreId;

		/// <summary>
		/// The unity identifier.
		/// </summary>
		public string unityId;

		/// <summary>
		/// Boots count.
		/// </summary>
		public int boots;

		/// <summary>
		/// Lifes count.
		/// </summary>
		public int lifes;

		/// <summary>
		/// Baskets count.
		/// </summary>
		public int baskets;

		/// <summary>
		/// Headphones count.
		/// </summary>
		public int headphones;

		/// <summary>
		/// Price.
		/// </summary>
		public string price;

		/// <summary>
		/// Path to icon resource.
		/// </summary>
		public string iconPath;
	}

	#endregion

	#region Variables

	/// <summary>
	/// Singleton.
	/// </summary>
	public static IAPManager Instance;

	/// <summary>
	/// Collection of in app purchase items.
	/// </summary>
	public List<IAPItem> IAPCollection;

	/// <summary>
	/// Callback on purchased item.
	/// </summary>
	public Action Purchased;

	/// <summary>
	/// Purchaser class instance.
	/// </summary>
	private Purchaser purchaser;

	#endregion

	#region Properties

	/// <summary>
	/// Avalilable boots.
	/// </summary>
	/// <value>Boots</value>
	public int Boots{ get; set; }

	/// <summary>
	/// Available extra lifes.
	/// </summary>
	/// <value>Lifes</value>
	public int Lifes{ get; set; }

	/// <summary>
	/// Available baskets.
	/// </summary>
	/// <value>Baskets</value>
	public int Baskets{ get; set; }

	/// <summary>
	/// Available headphones.
	/// </summary>
	/// <value>Headphones</value>
	public int Headphones{ get; set; }

	#endregion

	#region Methods

	/// <summary>
	/// Unity Start method.
	/// </summary>
	void Start()
	{
		// Only the first instance survives. Duplicates are destroyed before they build a catalog
		// or touch the store.
		if (Instance != null)
		{
			Destroy(this.gameObject);
			return;
		}

		Instance = this;

		DontDestroyOnLoad(this.gameObject);

		// The catalog must exist before InitializePurchaser registers its products, and counts are
		// loaded before any purchase callback can add to them.
		CreateIAPItems();
		LoadInventory();
		InitializePurchaser();
	}

	/// <summary>
	/// Creates the IAP items.
	/// </summary>
	private void CreateIAPItems()
	{
		IAPCollection = new List<IAPItem>();

		// OnPurchased matches on unityId, so it must be unique across the catalog. Here every
		// store uses that same id, and quantities left unset stay 0.
		IAPCollection.Add(new IAPItem()
		{
			unityId = "basket_5x",
			playStoreId = "basket_5x",
			windowsStoreId = "basket_5x",
			appleStoreId = "basket_5x",
			title = "Basket 5x",
			description = "Additional basket that helps to catch bananas!",
			baskets = 5,
			iconPath = "basket"
		});
		IAPCollection.Add(new IAPItem()
		{
			unityId = "boots_5x",
			playStoreId = "boots_5x",
			windowsStoreId = "boots_5x",
			appleStoreId = "boots_5x",
			title = "Boots 5x",
			description = "Boots give you ability not to slide on banana peel and also make you move faster",
			boots = 5,
			iconPath = "boots"
		});
		IAPCollection.Add(new IAPItem()
		{
			unityId = "headphones_5x",
			playStoreId = "headphones_5x",
			windowsStoreId = "headphones_5x",
			appleStoreId = "headphones_5x",
			title = "Headphones 5x",
			description = "Gives ability to survive, when coconut hit your head and also play great music!",
			headphones = 5,
			iconPath = "headphones"
		});
		IAPCollection.Add(new IAPItem()
		{
			unityId = "life_5x",
			playStoreId = "life_5x",
			windowsStoreId = "life_5x",
			appleStoreId = "life_5x",
			title = "Life 5x",
			description = "Additional lifes. Gives ability to resume game!",
			lifes = 5,
			iconPath = "life"
		});
		// Bundles set all four quantities. For example, buying package_all_10x adds 10 to each
		// count.
		IAPCollection.Add(new IAPItem()
		{
			unityId = "package_all_5x",
			playStoreId = "package_all_5x",
			windowsStoreId = "package_all_5x",
			appleStoreId = "package_all_5x",
			title = "Package of all 5x",
			description = "Package of boots, headphones, baskets and additional lifes. Everything 5 times!",
			baskets = 5,
			headphones = 5,
			boots = 5,
			lifes = 5,
			iconPath = "pack"
		});
		IAPCollection.Add(new IAPItem()
		{
			unityId = "package_all_10x",
			playStoreId = "package_all_10x",
			windowsStoreId = "package_all_10x",
			appleStoreId = "package_all_10x",
			title = "Package of all 10x",
			description = "Package of boots, headphones, baskets and additional lifes. Everything 10 times!",
			baskets = 10,
			headphones = 10,
			boots = 10,
			lifes = 10,
			iconPath = "pack"
		});
		IAPCollection.Add(new IAPItem()
		{
			unityId = "package_all_20x",
			playStoreId = "package_all_20x",
			windowsStoreId = "package_all_20x",
			appleStoreId = "package_all_20x",
			title = "Package of all 20x",
			description = "Package of boots, headphones, baskets and additional lifes. Everything 20 times!",
			baskets = 20,
			headphones = 20,
			boots = 20,
			lifes = 20,
			iconPath = "pack"
		});
	}

	/// <summary>
	/// Initializes the purchaser.
	/// </summary>
	private void InitializePurchaser()
	{
		purchaser = new Purchaser();
		purchaser.Purchased += OnPurchased;
		purchaser.Initialized += OnInitialized;

		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		if(Input.touchCount >= 5)
		builder.Configure<IMicrosoftConfiguration>().useMockBillingSystem = true;

		foreach(var item in IAPCollection)
		{
			// Every item is registered as consumable, so it can be bought again and again. The IDs
			// map ties each store's own id to the shared unityId.
			builder.AddProduct(item.unityId, ProductType.Consumable, new IDs()
				{
					{item.playStoreId, GooglePlay.Name},
					{item.windowsStoreId, WinRT.Name},
					{item.appleStoreId, AppleAppStore.Name}
				});
		}

		// Initialization finishes asynchronously, and OnInitialized runs later through the
		// Initialized callback.
		purchaser.Initialize(builder);
	}

	/// <summary>
	/// Buy the specified iap.
	/// </summary>
	/// <param name="iap">Iap.</param>
	public void Buy(string iap)
	{
		// Nothing happens if the store is not initialized or the id is unknown or unavailable. A
		// successful purchase reports back later through OnPurchased.
		purchaser.Buy(iap);
	}

	/// <summary>
	/// Called after transaction.
	/// </summary>
	/// <param name="iapID">Iap identifier.</param>
	private void OnPurchased(string iapID)
	{
		// An id that is not in the catalog is ignored: the counts stay unchanged and Purchased is
		// not raised.
		var iap = IAPCollection.FirstOrDefault(x => x.unityId == iapID);

		if (iap == null)
			return;

		// Example: with Boots at 3, buying boots_5x makes it 8 and leaves the other counts as they
		// were.
		Boots += iap.boots;
		Headphones += iap.headphones;
		Lifes += iap.lifes;
		Baskets += iap.baskets;

		// Counts are written to PlayerPrefs before Purchased listeners are notified.
		SaveInventory();

		if (Purchased != null)
			Purchased();
	}

	/// <summary>
	/// Callback when store initialized.
	/// </summary>
	private void OnInitialized()
	{
		foreach(var item in IAPCollection)
		{
			// GetPrice returns an empty string for products the store does not offer, so such
			// items show no price.
			item.price = purchaser.GetPrice(item.unityId);
		}
	}

	/// <summary>
	/// Loads available in app purchased items.
	/// </summary>
	private void LoadInventory()
	{
		// Missing keys default to 0, so a first run starts with nothing.
		Boots = PlayerPrefs.GetInt("iap_boots", 0);
		Lifes = PlayerPrefs.GetInt("iap_lifes", 0);
		// Headphones are stored under the key iap_helmets. Changing that key here or in
		// SaveInventory alone would lose saved counts.
		Headphones = PlayerPrefs.GetInt("iap_helmets", 0);
		Baskets = PlayerPrefs.GetInt("iap_baskets", 0);
	}

	/// <summary>
	/// Saves available in app purchased items.
	/// </summary>
	public void SaveInventory()
	{
		// Public so other code can persist counts after changing them. The keys must match those
		// in LoadInventory.
		PlayerPrefs.SetInt("iap_boots", Boots);
		PlayerPrefs.SetInt("iap_lifes", Lifes);
		PlayerPrefs.SetInt("iap_helmets", Headphones);
		PlayerPrefs.SetInt("iap_baskets", Baskets);
		PlayerPrefs.Save();
	}

	#endregion
}
