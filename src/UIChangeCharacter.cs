/*
 * Runs the character-select panel. On Awake it finds its buttons and labels by hierarchy path and
 * wires the next, previous and play buttons to GameControl. When GameControl reports a selection
 * change, it fills in the hero text and shows the unlock buttons that the store item's payment
 * type allows. For each button it shows, it stores a FuncPayment keyed by payment type. A click on
 * an unlock button looks up that entry and forwards its store content and type to
 * GameControl.PaymentStore. When a character is unlocked, the panel hides the purchase controls
 * and shows the play button.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using Firebase.Analytics;

public class UIChangeCharacter : MonoBehaviour
{

    /// <summary>
    /// Maps each payment type to the purchase a click should run. Entries are only ever
    /// overwritten, never cleared, so a key stays until the same type is registered again.
    /// </summary>
    Dictionary<TYPE_PAYMENT, FuncPayment> m_functionPayment;

    [SerializeField]
    Button m_nextCharacter;
    [SerializeField]
    Button m_prevCharacter;

    [SerializeField]
    Text m_heroName;
    [SerializeField]
    Text m_heroOld;
    [SerializeField]
    Text m_heroNationality;
    [SerializeField]
    Text m_heroDescription;

    [SerializeField]
    Text m_highScoreLabel;
    [SerializeField]
    Button m_playGame;



    /// <summary>
    /// The unlock controls below are assigned in initComponent from fixed child paths rather than
    /// in the inspector.
    /// </summary>
    RectTransform UnLockText;
    Button UnlockByGold;
    Button UnlockByInApp;
    Button UnlockByAds;
    Text TextUnlockByGold;
    Text TextUnlockByInApp;
    Text TextUnlockByAds;

    System.Action<StoreContent, TYPE_PAYMENT> onUnLockByGold;

    private void Awake()
    {
        // initComponent must run before registerAction, because the listeners attach to the
        // buttons it finds.
        initComponent();
        registerAction();
        creatFunctionPayment();
    }

    private void initComponent()
    {
        // If a path does not match the hierarchy, Find returns null and the GetComponent call
        // throws; the names must match exactly, including brackets and spaces.
        m_nextCharacter = transform.Find("[Button] NextCharacter").GetComponent<Button>();
        m_prevCharacter = transform.Find("[Button] PrevCharacter").GetComponent<Button>();

        m_heroName = transform.Find("[Panel] Character Info/[Text]HeroName").GetComponent<Text>();
        m_heroOld = transform.Find("[Panel] Character Info/[Text]HeroOld").GetComponent<Text>();
        m_heroNationality = transform.Find("[Panel] Character Info/[Text]HeroNationality").GetComponent<Text>();
        m_heroDescription = transform.Find("[Panel] Character Info/[Text]HeroDescription").GetComponent<Text>();

        m_highScoreLabel = transform.Find("[Panel] Character Info/[Text]HighScoreLabel").GetComponent<Text>();

        m_playGame = transform.Find("[Button] StartGame").GetComponent<Button>();


        // unlock
        UnLockText = transform.Find("[Panel] Unlock Layer/[Image] UnlockText").GetComponent<RectTransform>();
        UnlockByGold = transform.Find("[Panel] Unlock Layer/[Button]UnlockByGold").GetComponent<Button>();
        UnlockByInApp = transform.Find("[Panel] Unlock Layer/[Button]UnlockByInApp").GetComponent<Button>();
        UnlockByAds = transform.Find("[Panel] Unlock Layer/[Button]UnlockByAds").GetComponent<Button>();
        TextUnlockByGold = transform.Find("[Panel] Unlock Layer/[Button]UnlockByGold/Panel/Text").GetComponent<Text>();
        TextUnlockByInApp = transform.Find("[Panel] Unlock Layer/[Button]UnlockByInApp/Text").GetComponent<Text>();
        TextUnlockByAds = transform.Find("[Panel] Unlock Layer/[Button]UnlockByAds/Text").GetComponent<Text>();
    }

    //========================

    private void registerAction()
    {

        m_nextCharacter.onClick.AddListener(nextCharacter);
        m_prevCharacter.onClick.AddListener(prevCharacter);

        UnlockByGold.onClick.AddListener(OnUnlockByGold);
        UnlockByInApp.onClick.AddListener(OnUnlockByInApp);
        UnlockByAds.onClick.AddListener(OnUnlockByAds);

        m_playGame.onClick.AddListener(OnPlayGame);

        ApiSingleton<GameControl>.Api.onSelectChangeCharater += onSelectChangeCharater;
        ApiSingleton<GameControl>.Api.onUnLockNewCharacter += onUnLockNewCharacter;
    }

    // unregister when Object destroy
    private void OnDestroy()
    {
        ApiSingleton<GameControl>.Api.onSelectChangeCharater -= onSelectChangeCharater;
        ApiSingleton<GameControl>.Api.onUnLockNewCharacter -= onUnLockNewCharacter;
    }

    void creatFunctionPayment()
    {
        m_functionPayment = new Dictionary<TYPE_PAYMENT, FuncPayment>();
    }

    public void CreateView()
    {

    }

    void OnPlayGame()
    {
        // The analytics event is logged before the game starts.
        FirebaseAnalytics.LogEvent("Play_Gameplay");
        ApiSingleton<GameControl>.Api.StartGame();
    }
    void OnUnlockByGold()
    {
        // The three unlock clicks go through executPayment, which does nothing unless
        // ChangeCharacter has registered a purchase for that type.
        executPayment(TYPE_PAYMENT.GOLD);
    }
    void OnUnlockByInApp()
    {
        executPayment(TYPE_PAYMENT.INAPP);
    }
    void OnUnlockByAds()
    {
        executPayment(TYPE_PAYMENT.ADS_VIDEO);
    }

    void prevCharacter()
    {
        // Previous and next only send a request to GameControl; the panel refreshes when
        // GameControl raises onSelectChangeCharater.
        ApiSingleton<GameControl>.Api.SelectCharacter(SELECT_CHARACTER.PREV);
    }

    void nextCharacter()
    {
        ApiSingleton<GameControl>.Api.SelectCharacter(SELECT_CHARACTER.NEXT);
    }


    void onSelectChangeCharater(CHARACTER_TYPE characterType, bool isUnlock, CharacterResourceInfo characterInfo, StoreContent storeContent)
    {
        ChangeCharacter(characterType, isUnlock, characterInfo, storeContent);
    }

    void onUnLockNewCharacter(CharacterResourceInfo chracterInfo)
    {
        updateUnLockNewCharacter(chracterInfo);
    }

    void updateUnLockNewCharacter(CharacterResourceInfo chracterInfo)
    {
        // After an unlock, every purchase button and the lock text are hidden and the play button
        // is shown.
        setUnlockButton(false, false, false);
        UnlockNewCharacterUI(true);
        UnLockText.gameObject.SetActive(false);
    }

    public void ChangeCharacter(CHARACTER_TYPE characterType, bool isUnlock, CharacterResourceInfo characterInfo, StoreContent storeContent)
    {
        // characterInfo must not be null; an age of 25 is shown as "25 years old".
        m_heroName.text = characterInfo.heroName;
        m_heroOld.text = characterInfo.old + " years old";
        m_heroNationality.text = characterInfo.nationality;
        m_heroDescription.text = characterInfo.description;
        // The play button is visible only for unlocked characters.
        UnlockNewCharacterUI(isUnlock);

        UnLockText.gameObject.SetActive(!isUnlock);
        // storeContent is read only on this branch, so for unlocked characters it is never used.
        if (isUnlock == false)
        {
            switch (storeContent.TypePayment)
            {
                case TYPE_PAYMENT.GOLD:
                    {
                        setUnlockButton(true, false, false);
                        UpdateSellByGold(storeContent);
                        break;
                    }
                // This case shows both gold and in-app buttons and registers a purchase for each
                // of them.
                case TYPE_PAYMENT.GOLD_OR_INAPP:
                    {
                        setUnlockButton(true, true, false);
                        UpdateSellByGold(storeContent);
                        UpdateSellByInApp(storeContent);
                        break;
                    }
                case TYPE_PAYMENT.INAPP:
                    {
                        setUnlockButton(false, true, false);
                        UpdateSellByInApp(storeContent);
                        break;
                    }
                case TYPE_PAYMENT.ADS_VIDEO:
                    {
                        setUnlockButton(false, false, true);
                        UpdateSellByAds(storeContent);
                        break;
                    }
                // An unlisted payment type leaves the three buttons exactly as the previous call
                // set them.
                default:
                    {
                        break;
                    }
            }
        }
        else
        {
            setUnlockButton(false, false, false);
        }
    }

    void UnlockNewCharacterUI(bool isUnlock)
    {
        m_playGame.gameObject.SetActive(isUnlock);
    }

    void setUnlockButton(bool isUnlockGold, bool isUnlockInApp, bool isUnlockVideo)
    {
        UnlockByGold.gameObject.SetActive(isUnlockGold);
        // Ads and in-app buttons need a connection, while gold does not; offline, GOLD_OR_INAPP
        // shows only the gold button.
        if (Internet.Api.ConnectionAvailable())
        {
            UnlockByAds.gameObject.SetActive(isUnlockVideo);
            UnlockByInApp.gameObject.SetActive(isUnlockInApp);
        }
        else
        {
            UnlockByAds.gameObject.SetActive(false);
            UnlockByInApp.gameObject.SetActive(false);
        }
    }

    void AddNewFuncPayment(FuncPayment funcPayment, TYPE_PAYMENT typePayment)
    {
        // Remove followed by Add replaces any earlier entry, so each payment type keeps one
        // purchase.
        if (m_functionPayment.ContainsKey(typePayment))
        {
            m_functionPayment.Remove(typePayment);
        }
        m_functionPayment.Add(typePayment, funcPayment);
    }

    void executPayment(TYPE_PAYMENT typePayment)
    {
        FuncPayment funcPayment = null;
        if (m_functionPayment.ContainsKey(typePayment))
        {
            Debug.LogError("execut " + typePayment);
            funcPayment = m_functionPayment[typePayment];
            // The stored delegate runs with the content captured when this character was last
            // shown, not with any state read at click time.
            funcPayment.action(funcPayment.storeContent, funcPayment.typePayment);
        }
    }

    /// <summary>
    /// Updates the gold price label and registers the gold purchase for this item.
    /// </summary>
    void UpdateSellByGold(StoreContent storeContent)
    {
        TextUnlockByGold.text = SupportPokerUtility.GoldConvertThousand(storeContent.CostGold);
        AddNewFuncPayment(new FuncPayment(actionPayment, storeContent, TYPE_PAYMENT.GOLD), TYPE_PAYMENT.GOLD);
    }

    void UpdateSellByAds(StoreContent storeContent)
    {
        // Ads have no label to update; only the purchase entry is registered.
        AddNewFuncPayment(new FuncPayment(actionPayment, storeContent, TYPE_PAYMENT.ADS_VIDEO), TYPE_PAYMENT.ADS_VIDEO);
    }

    void UpdateSellByInApp(StoreContent storeContent)
    {
        AddNewFuncPayment(new FuncPayment(actionPayment, storeContent, TYPE_PAYMENT.INAPP), TYPE_PAYMENT.INAPP);
    }

    /// <summary>
    /// Each FuncPayment built in this class points here, so every unlock path reaches
    /// GameControl.PaymentStore.
    /// </summary>
    public void actionPayment(StoreContent storeContent, TYPE_PAYMENT typePayment)
    {
        ApiSingleton<GameControl>.Api.PaymentStore(storeContent, typePayment);
    }

    /// <summary>
    /// Bundles a delegate with its arguments so that a later button click can replay the call
    /// unchanged.
    /// </summary>
    class FuncPayment
    {
        public System.Action<StoreContent, TYPE_PAYMENT> action;
        public StoreContent storeContent;
        public TYPE_PAYMENT typePayment;

        public FuncPayment(System.Action<StoreContent, TYPE_PAYMENT> _action, StoreContent _storeContent, TYPE_PAYMENT _typePayment)
        {
            action = _action;
            storeContent = _storeContent;
            typePayment = _typePayment;
        }
    }
}
