/*
 * Runs the in-game store scene: players buy treat packs through StoreKit and spend treats on three
 * skateboards. A treat-pack click sets a busy flag and starts a coroutine that first waits on a
 * connectivity request. If the store's product list has not arrived yet, the coroutine asks for it
 * and remembers the product ID. The product-list event then runs the coroutine again, which starts
 * the purchase. StoreKit success, failure and cancel callbacks clear the busy flag and call
 * IntitializeUIElements, which rebuilds every button and badge from GameDataManager's saved treats
 * and paddles.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class StoreManager : MonoBehaviour
{
	public const string PRPDUCTID_100 = "com.ixnebex.zonsterheights.cattreat100";
    public const string PRPDUCTID_250 = "com.ixnebex.zonsterheights.cattreat250";
    public const string PRPDUCTID_1000 = "com.ixnebex.zonsterheights.cattreat1000";
    public GameObject InAppButton100;
    public GameObject InAppButton250;
    public GameObject InAppButton1000;
    public GameObject SkateboardButton1;
    public GameObject SkateboardButton2;
    public GameObject SkateboardButton3;
    public GameObject ButtonExit;
    public GameObject loadingScreenExitBtn;

    public UISprite Equiped100;
    public UISprite Equiped250;
    public UISprite Equiped1000;

    public UILabel cattreatCount;

	private List<StoreKitProduct> _products;
    private int catTreats;
    /// <summary>
    /// Blocks overlapping treat-pack purchases. It is set by the Buy*CatTreat_Click handlers. It is
    /// cleared by the success, failure and cancel callbacks, or by GoBackFromMsgPanel_Click after a
    /// connection error.
    /// </summary>
    private bool isTransactionInProgress = false;
    /// <summary>
    /// Each flag is set by IntitializeUIElements when the saved data lists that paddle index (0, 1
    /// or 2). The skateboard click handlers read it to choose between equipping and buying.
    /// </summary>
    private bool SK1_purchased = false, SK2_purchased = false, SK3_purchased = false;
    private UIButtonScale btnScale100, btnScale250, btnScale1000;
    private UIButtonScale btnSkBoard1, btnSkBoard2, btnSkBoard3;
    private UIImageButton ImgBtn100, ImgBtn250, ImgBtn1000;
    private UIImageButton ImgBtnSkBoard1, ImgBtnSkBoard2, ImgBtnSkBoard3;
    /// <summary>
    /// The single connectivity probe, created once in Awake and awaited by every checkConniction
    /// run.
    /// </summary>
    private WWW www;
    public UIPanel LoadingPanel;
    public UIPanel MsgPanel;
    /// <summary>
    /// Becomes true once a non-empty product list arrives. Until then, a purchase click requests
    /// the list instead of buying.
    /// </summary>
    private bool ProductListDownloaded;
    /// <summary>
    /// Holds the product waiting for the product list. An empty string means nothing is waiting. It
    /// is cleared on a successful purchase.
    /// </summary>
    private string currentProductID;

    /// <summary>
    /// StoreKitManager's events are static, so the handlers must be removed here, or they would
    /// keep firing on a destroyed object. Removing a new delegate works because delegates compare
    /// equal by target and method.
    /// </summary>
    void OnDestroy()
    {
        Debug.Log("OnDestroy");
        StoreKitManager.purchaseSuccessfulEvent -= new Action<StoreKitTransaction>(this.EmilyPurchaseSuccessful);
		
		StoreKitManager.purchaseCancelledEvent -= new Action<string>(this.EmilyPurchaseCancelled);
		
		StoreKitManager.purchaseFailedEvent -= new Action<string>(this.EmilyPurchaseFailed);
		
		StoreKitManager.productListReceivedEvent -= new Action<List<StoreKitProduct>>(this.GetEmilyProductListFromStore);
    }

    /// <summary>
    /// Decides what to do with a purchase request once connectivity is known. With
    /// productIdentifiers and LoadProducts true, it only requests that product data. Otherwise it
    /// either requests the fixed three-product list and parks productID, or buys productID
    /// directly.
    /// </summary>
    IEnumerator checkConniction(string productID, String[] productIdentifiers, bool LoadProducts)
    {
        // Every run waits on the same request created in Awake. Once that request has finished,
        // later runs resume at once with the same result.
        yield return www;

        /// check for errors
        Debug.Log(www.url + " - " + www.error + " - " + www.ToString());


        // On a connection error, the message panel replaces the loading panel and the exit button
        // is hidden. isTransactionInProgress stays true until GoBackFromMsgPanel_Click resets it.
        if (www.error != null)
        {
            print("faild to connect to internet, trying after 2 seconds.");
            NGUITools.SetActive(this.LoadingPanel.gameObject, false);
            ButtonExit.SetActive(false);
            NGUITools.SetActive(this.MsgPanel.gameObject, true);
        }
        else
        {
            print("connected to internet");
            NGUITools.SetActive(this.MsgPanel.gameObject, false);
            if (LoadProducts)
            {
                StoreKitBinding.requestProductData(productIdentifiers);
            }
            else
            {
                Debug.Log("ProductListDownloaded : " + ProductListDownloaded);
                // On the first purchase click, the list is fetched first and the purchase resumes
                // from GetEmilyProductListFromStore once the list arrives.
                if (!ProductListDownloaded)
                {
                    string[] product_Identifiers = new string[3] { PRPDUCTID_100, PRPDUCTID_250, PRPDUCTID_1000 };
                    Debug.Log("product_Identifiers : " + product_Identifiers);
                    StoreKitBinding.requestProductData(product_Identifiers);
                    currentProductID = productID;
                }
                else
                {
                    DoInAppPurchase(productID);
                }
            }
        }
    }

    /// <summary>
    /// Lets the player leave the loading screen if the store has not answered after ten seconds.
    /// DoInAppPurchase hides the button before starting this.
    /// </summary>
    IEnumerator loadingExitButtonShow()
    {
        yield return new WaitForSeconds(10.0f);
        loadingScreenExitBtn.SetActive(true);
    }

	
	private void Awake()
    {
        // Starts the connectivity probe early so it may have finished by the time a buy button is
        // pressed.
        www = new WWW("http://www.google.com");
        ProductListDownloaded = false;
        currentProductID = string.Empty;

        ImgBtn100 = InAppButton100.GetComponentInChildren<UIImageButton>();
        ImgBtn250 = InAppButton250.GetComponentInChildren<UIImageButton>();
        ImgBtn1000 = InAppButton1000.GetComponentInChildren<UIImageButton>();
        ImgBtnSkBoard1 = SkateboardButton1.GetComponentInChildren<UIImageButton>();
        ImgBtnSkBoard2 = SkateboardButton2.GetComponentInChildren<UIImageButton>();
        ImgBtnSkBoard3 = SkateboardButton3.GetComponentInChildren<UIImageButton>();

        btnScale100 = InAppButton100.GetComponentInChildren<UIButtonScale>();
        btnScale250 = InAppButton250.GetComponentInChildren<UIButtonScale>();
        btnScale1000 = InAppButton1000.GetComponentInChildren<UIButtonScale>();
        btnSkBoard1 = SkateboardButton1.GetComponentInChildren<UIButtonScale>();
        btnSkBoard2 = SkateboardButton2.GetComponentInChildren<UIButtonScale>();
        btnSkBoard3 = SkateboardButton3.GetComponentInChildren<UIButtonScale>();

        // The handlers are added here and removed in OnDestroy, so each scene instance gets its
        // callbacks exactly once.
        StoreKitManager.purchaseSuccessfulEvent += new Action<StoreKitTransaction>(this.EmilyPurchaseSuccessful);
        StoreKitManager.purchaseFailedEvent += new Action<string>(this.EmilyPurchaseFailed);
        StoreKitManager.purchaseCancelledEvent += new Action<string>(this.EmilyPurchaseCancelled);
        StoreKitManager.productListReceivedEvent += new Action<List<StoreKitProduct>>(this.GetEmilyProductListFromStore);

        IntitializeUIElements();
    }
	
	private void GetEmilyProductListFromStore(List<StoreKitProduct> productList)
    {
        // An empty list changes nothing: ProductListDownloaded stays false, no purchase starts,
        // and the busy flag stays set.
        Debug.Log("productListReceivedEvent. total products received: " + productList.Count);
		// debug output all the products
        if(productList.Count > 0)
        {
            this._products = productList;
            foreach (StoreKitProduct product in productList)
            {
                Debug.Log("============== " + product.ToString() + "\n");
            }
            NGUITools.SetActive(this.LoadingPanel.gameObject, false);
            ButtonExit.SetActive(true);
            ProductListDownloaded = true;
            // Resumes the purchase parked by checkConniction. Since ProductListDownloaded is now
            // true, that run calls DoInAppPurchase.
            if(currentProductID != string.Empty)
            {
                StartCoroutine(checkConniction(currentProductID, null, false));
            }

            IntitializeUIElements();

        }
    }

    /// <summary>
    /// Clears the busy state so the treat buttons can be used again, and refreshes the treat count
    /// and buttons.
    /// </summary>
    private void EmilyPurchaseFailed(string error)
    {
        NGUITools.SetActive(this.LoadingPanel.gameObject, false);
        ButtonExit.SetActive(true);
        Debug.Log ("Transaction Failed" + error);
        isTransactionInProgress = false;
        IntitializeUIElements();
       
    }
	
	/// <summary>
	/// Same cleanup as a failure. currentProductID keeps its value here, as it does on failure.
	/// </summary>
	private void EmilyPurchaseCancelled(string error)
    {
        Debug.Log("purchase cancelled with error: " + error);
        Debug.Log(" >>>>>>: " + LoadingPanel + " - " + ButtonExit);
        
        NGUITools.SetActive(this.LoadingPanel.gameObject, false);
        ButtonExit.SetActive(true);
        
        isTransactionInProgress = false;
        IntitializeUIElements();
    }

    private void EmilyPurchaseSuccessful(StoreKitTransaction transaction)
    {

        Debug.Log("Transaction successful" + transaction.productIdentifier);

        // Maps each product ID to its treat amount. An unmatched ID adds nothing, but the event is
        // still logged and the UI still reset.
        switch(transaction.productIdentifier)
        {
            case PRPDUCTID_100:
                {
                    GameDataManager.current.AddCatTreats(100);
                    break;
                }
            case PRPDUCTID_250:
                {
                    GameDataManager.current.AddCatTreats(250);
                    break;
                }
            case PRPDUCTID_1000:
                {
                    GameDataManager.current.AddCatTreats(1000);
                    break;
                }
        }

        // log the event
        GA.API.Design.NewEvent("ZH_Store_" + transaction.productIdentifier);
        NGUITools.SetActive(this.LoadingPanel.gameObject, false);
        ButtonExit.SetActive(true);
        isTransactionInProgress = false;
        currentProductID = string.Empty;
        IntitializeUIElements();
    }

    /// <summary>
    /// Rebuilds all store UI from saved data in four passes. First it locks and hides everything.
    /// Then it unlocks boards by treat total, then marks owned boards, then marks the equipped one.
    /// Later passes override earlier ones, so an owned board stays usable even when treats drop
    /// below its threshold.
    /// </summary>
    private void IntitializeUIElements()
    {
        try
        {
            catTreats = GameDataManager.current.PlayerCatTreats();
            cattreatCount.text = catTreats.ToString();

            // Treat-pack buttons stay disabled during the rebuild. If an exception stops the
            // rebuild early, they remain disabled.
            btnScale100.enabled = false;
            btnScale250.enabled = false;
            btnScale1000.enabled = false;
            btnSkBoard1.enabled = false;
            btnSkBoard2.enabled = false;
            btnSkBoard3.enabled = false;

            ImgBtn100.enabled = false;
            ImgBtn250.enabled = false;
            ImgBtn1000.enabled = false;
            ImgBtnSkBoard1.enabled = false;
            ImgBtnSkBoard2.enabled = false;
            ImgBtnSkBoard3.enabled = false;

            ImgBtnSkBoard1.target.spriteName = "frame_locked";
            ImgBtnSkBoard2.target.spriteName = "frame_locked";
            ImgBtnSkBoard3.target.spriteName = "frame_locked";
            Equiped100.spriteName = "Btn_select_active";
            Equiped250.spriteName = "Btn_select_active";
            Equiped1000.spriteName = "Btn_select_active";
            Equiped100.alpha = 0;
            Equiped250.alpha = 0;
            Equiped1000.alpha = 0;

            // The thresholds match the board prices: 100, 250 and 500. Example: 300 treats fails
            // the 500 test and passes the 250 test, so boards 1 and 2 unlock and board 3 stays
            // locked unless it is owned.
            if (catTreats >= 500)
            {
                ImgBtnSkBoard1.target.spriteName = "Frame_skate1_normal";
                ImgBtnSkBoard2.target.spriteName = "Frame_skate2_normal";
                ImgBtnSkBoard3.target.spriteName = "Frame_skate3_normal";

                btnSkBoard1.enabled = true;
                btnSkBoard2.enabled = true;
                btnSkBoard3.enabled = true;

                ImgBtnSkBoard1.enabled = true;
                ImgBtnSkBoard2.enabled = true;
                ImgBtnSkBoard3.enabled = true;
            }
            else if (catTreats >= 250)
            {
                ImgBtnSkBoard1.target.spriteName = "Frame_skate1_normal";
                ImgBtnSkBoard2.target.spriteName = "Frame_skate2_normal";

                btnSkBoard1.enabled = true;
                btnSkBoard2.enabled = true;

                ImgBtnSkBoard1.enabled = true;
                ImgBtnSkBoard2.enabled = true;
            }
            else if (catTreats >= 100)
            {
                ImgBtnSkBoard1.target.spriteName = "Frame_skate1_normal";

                btnSkBoard1.enabled = true;

                ImgBtnSkBoard1.enabled = true;
            }

            // - check for current Skateboards and Buttons state
            int[] purchased_paddles = GameDataManager.current.GetAllPaddlesPurchasedByPlayer();
            // Each owned paddle index shows its select badge and sets its SK*_purchased flag. The
            // flags are never cleared here.
            for (int i = 0; i < purchased_paddles.Length; i++)
            {
                Debug.Log("Purchased paddles : " + purchased_paddles[i]);
                if (purchased_paddles[i] == 0)
                {
                    btnSkBoard1.enabled = true;
                    ImgBtnSkBoard1.enabled = true;

                    Equiped100.spriteName = "Btn_select_active";
                    Equiped100.alpha = 100;

                    SK1_purchased = true;
                }
                if (purchased_paddles[i] == 1)
                {
                    btnSkBoard2.enabled = true;
                    ImgBtnSkBoard2.enabled = true;

                    Equiped250.spriteName = "Btn_select_active";
                    Equiped250.alpha = 250;

                    SK2_purchased = true;
                }
                if (purchased_paddles[i] == 2)
                {
                    btnSkBoard3.enabled = true;
                    ImgBtnSkBoard3.enabled = true;

                    Equiped1000.spriteName = "Btn_select_active";
                    Equiped1000.alpha = 1000;

                    SK3_purchased = true;
                }
            }

            // - check which already equipped
            int currentPadle = GameDataManager.current.GetCurrentPlayerPaddleIndex();
            // Swaps the equipped board's badge to the equipped sprite. This runs after the
            // ownership pass so it wins over the select sprite.
            if (currentPadle == 0)
            {
                Equiped100.spriteName = "Btn_equipped_active";
                Equiped100.alpha = 100;
            }
            else if (currentPadle == 1)
            {
                Debug.Log("Current Paddle : " + currentPadle);
                Equiped250.spriteName = "Btn_equipped_active";
                Equiped250.alpha = 100;
            }
            else if (currentPadle == 2)
            {
                Equiped1000.spriteName = "Btn_equipped_active";
                Equiped1000.alpha = 100;
            }

            Debug.Log("here");

            ImgBtn100.enabled = true;
            ImgBtn250.enabled = true;
            ImgBtn1000.enabled = true;
            btnScale100.enabled = true;
            btnScale250.enabled = true;
            btnScale1000.enabled = true;
        }
        catch (Exception ex)
        {
            // Exceptions are only logged. catTreats may already hold the new total while later
            // buttons keep their reset state.
            Debug.Log("IntitializeUIElements ::: " + ex.Message + " - \nStackTrace : " + ex.StackTrace);
        }
    }

    // Use this for initialization
    void Start()
    {
        // The result is only logged. Purchases are attempted whether or not payments are allowed.
        bool canPurchase = StoreKitBinding.canMakePayments();
        Debug.Log("StoreKit canMakePayments: " + canPurchase);
        IntitializeUIElements();
    }
    
    // Update is called once per frame
    void Update()
    {
      
    }
    
    public void GoBack_Click()
    {
        Application.LoadLevel("Start");
    }
    
    /// <summary>
    /// Treats are deducted only when GameDataManager accepts the new paddle. The UI is rebuilt
    /// before equipping, so the new ownership is shown, and equipping rebuilds it again.
    /// </summary>
    public void BuyPaddleWithIndex1(int idx, int catTreatAmount)
    {
        if (GameDataManager.current.NewPaddlePurchased(idx))
        {
            GameDataManager.current.RemoveCatTreats(catTreatAmount);
            IntitializeUIElements();
            ChangePlayerPaddleIndexTo(idx);
        }
        else
        {
            print("error BuyPaddleWithIndex1");
        }
    }
    
    /// <summary>
    /// Switches the active paddle and rebuilds the UI when GameDataManager accepts the index. On
    /// rejection, only a message is printed.
    /// </summary>
    public void ChangePlayerPaddleIndexTo(int idx)
    {
        if (GameDataManager.current.ChangePlayerPaddleIndex(idx))
        {
            Debug.Log("Current Paddle : " + GameDataManager.current.GetCurrentPlayerPaddleIndex());
            IntitializeUIElements();
        }
        else
        {
            print("error ChangePlayerPaddleIndexTo_0_Click");
        }
    }
    
    /// <summary>
    /// Shows the loading screen and starts the ten-second exit-button timer before the StoreKit
    /// purchase. Any exception is logged, and the loading panel may then stay visible.
    /// </summary>
    private void DoInAppPurchase(string productIdentifier)
    {
        try
        {
            ButtonExit.SetActive(false);
            NGUITools.SetActive(this.LoadingPanel.gameObject, true);
            loadingScreenExitBtn.SetActive(false);
            StartCoroutine(loadingExitButtonShow());
            // The quantity is always one. The result comes back through the StoreKitManager events
            // subscribed in Awake.
            StoreKitBinding.purchaseProduct(productIdentifier, 1);
        }
        catch (Exception ex)
        {
            Debug.Log("DoInAppPurchase : " + ex.Message + "\n" + ex.StackTrace);
        }
    }
    
    public void Buy100CatTreat_Click()
    {
        Debug.Log("isTransactionInProgress :  " + isTransactionInProgress);
        // Ignores clicks while a purchase or connectivity check is running. The same guard is
        // repeated in the 250 and 1000 handlers.
        if(!isTransactionInProgress)
        {
            Debug.Log("Buy 100 treats");
            
            isTransactionInProgress = true;
            StartCoroutine(checkConniction(PRPDUCTID_100, null, false));
        }
    }
    
    public void Buy250CatTreat_Click()
    {
        Debug.Log("isTransactionInProgress :  " + isTransactionInProgress);
        if (!isTransactionInProgress)
        {
            Debug.Log("buying 250 cat treats");
            
            isTransactionInProgress = true;
            StartCoroutine(checkConniction(PRPDUCTID_250, null, false));
        }
    }
    
    public void Buy1000CatTreat_Click()
    {
        Debug.Log("isTransactionInProgress :  " + isTransactionInProgress);
        if (!isTransactionInProgress)
        {
            Debug.Log("buying 1000 cat treats");
            
            isTransactionInProgress = true;
            StartCoroutine(checkConniction(PRPDUCTID_1000, null, false));
        }
    }
    
    /// <summary>
    /// Equips board 0 if it is owned, otherwise buys it for 100 treats. The check uses catTreats as
    /// read at the last UI rebuild.
    /// </summary>
    public void BuySkateboard1_Click()
    {
        Debug.Log("Skateboard1");
        if(SK1_purchased)
        {
            ChangePlayerPaddleIndexTo(0);
        }
        else if(catTreats>= 100)
        {
            BuyPaddleWithIndex1(0, 100);
        }
    }
    
    public void BuySkateboard2_Click()
    {
        Debug.Log("Skateboard2");
        if (SK2_purchased)
        {
            ChangePlayerPaddleIndexTo(1);
        }
        else if (catTreats >= 250)
        {
            BuyPaddleWithIndex1(1, 250);
        }
    }
    
    /// <summary>
    /// Board 3 costs 500 treats, matching the top unlock threshold in IntitializeUIElements.
    /// </summary>
    public void BuySkateboard3_Click()
    {
        Debug.Log("Skateboard3");
        if (SK3_purchased)
        {
            ChangePlayerPaddleIndexTo(2);
        }
        else if (catTreats >= 500)
        {
            BuyPaddleWithIndex1(2, 500);
        }
    }
    
    public void ExitStore()
    {
        Application.LoadLevel("Start");
    }
    
    /// <summary>
    /// Dismisses the connection-error panel and returns the store to idle, so buy buttons respond
    /// again.
    /// </summary>
    private void GoBackFromMsgPanel_Click()
    {
        NGUITools.SetActive(this.LoadingPanel.gameObject, false);
        ButtonExit.SetActive(true);
        NGUITools.SetActive(this.MsgPanel.gameObject, false);
        isTransactionInProgress = false;

    }
}
