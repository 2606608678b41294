/*
 * Adapts Unity IAP's store listener to two plain callbacks. Initialize hands a product
 * configuration to UnityPurchasing. When the store answers, OnInitialized keeps the controller and
 * raises Initialized, and only after that do GetPrice and Buy act. Completed purchases are passed
 * on as product ids through Purchased. The controller and extension provider are static, so all
 * instances share one store connection.
 */
using System;
using UnityEngine.Purchasing;
using UnityEngine;

/// <summary>
/// Purchaser class.
/// </summary>
public class Purchaser : IStoreListener {

	#region Variables

	/// <summary>
	/// Calback on purchased item.
	/// </summary>
	public Action<string> Purchased;

	/// <summary>
	/// Calback on store initialized.
	/// </summary>
	public Action Initialized;

	/// <summary>
	/// Store controller.
	/// </summary>
	private static IStoreController m_StoreController;

	/// <summary>
	/// IAP extension controller.
	/// </summary>
	private static IExtensionProvider m_StoreExtensionProvider;
	#endregion

	#region Methods

	/// <summary>
	/// Initialize with specified builder.
	/// </summary>
	/// <param name="builder">Builder.</param>
	public void Initialize(ConfigurationBuilder builder)
	{
		// Once any instance holds a controller, later Initialize calls do nothing.
		if (m_StoreController == null)
		{
			if (IsInitialized ())
			{
				return;
			}
			
			UnityPurchasing.Initialize(this, builder);
		}
	}

	/// <summary>
	/// ChecksInitialization.
	/// </summary>
	/// <returns><c>true</c>, if it's initialized, <c>false</c> otherwise.</returns>
	private bool IsInitialized()
	{
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	/// <summary>
	/// Gets the price.
	/// </summary>
	/// <returns>The price.</returns>
	/// <param name="productId">Product identifier.</param>
	public string GetPrice(string productId)
	{
		// Returns an empty string before initialization, or for unknown or unavailable products.
		if (IsInitialized())
		{
			var product = m_StoreController.products.WithID(productId);
			
			if (product != null && product.availableToPurchase)
			{
				return product.metadata.localizedPriceString;
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// Buy the specified product.
	/// </summary>
	/// <param name="productId">Product identifier.</param>
	public void Buy(string productId)
	{
		if (IsInitialized())
		{
			var product = m_StoreController.products.WithID(productId);

			// Unknown or unavailable ids are dropped without any callback.
			if (product != null && product.availableToPurchase)
			{
				m_StoreController.InitiatePurchase(product);
			}
		}
	}

	/// <summary>
	/// Unity Purchasing callback.
	/// </summary>
	/// <param name="controller">Controller.</param>
	/// <param name="extensions">Extensions.</param>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;

		if (Initialized != null)
			Initialized();
	}

	/// <summary>
	/// Process product purchased.
	/// </summary>
	/// <param name="args">Arguments.</param>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// Listeners run before Complete is returned, and Complete marks the transaction finished,
		// so items must be granted inside the Purchased handlers.
		if (Purchased != null)
			Purchased(args.purchasedProduct.definition.id);

		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// Process initialization fail.
	/// </summary>
	/// <param name="error">Error.</param>
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Failure is only logged. Initialized never fires, so prices stay unset and Buy does
		// nothing.
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	/// <summary>
	/// Process purchase fail.
	/// </summary>
	/// <param name="product">Product.</param>
	/// <param name="failureReason">Failure reason.</param>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log (string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}

	#endregion
}
