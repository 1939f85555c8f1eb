/*
 * Acts as the game's central controller: other components call its methods, and it updates the
 * shared GameModel, GameState and ScoreManager singletons and then raises public Action events for
 * views and managers to react to. Player input goes through ActionPlayer and CallPlayerAction,
 * which gate moves by tutorial step, input-enabled flag and current action state;
 * CompletedActionState reopens input. A run moves from StartGame through StartNewRun, damage,
 * death and the keep-running offer, then BackToLobby, which updates the stored rank. Store
 * purchases by gold, in-app or video ad share a pending store key in GameModel until the grant in
 * BuyStoreSuccess. Each event is raised through a matching Notify method that skips it when
 * nothing is subscribed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Firebase.Analytics;

public class GameControl : ApiSingleton<GameControl>
{
    /// <summary>
    /// Raised with the move that CallPlayerAction accepted, so the player view can start animating
    /// it.
    /// </summary>
    public Action<STATE_ACTION_PLAYER> onCallPlayerAction;
    /// <summary>
    /// Raised by CompletedActionState once both action states are back to NONE and a new move may
    /// be accepted.
    /// </summary>
    public Action                      onFreeAction;
    /// <summary>
    /// Not raised anywhere in this class; NotifyOnPlayerAction invokes it when a caller supplies
    /// the end position, direction and ending state.
    /// </summary>
    public Action<Vector3, float, STATE_ACTION_PLAYER> onPlayerAction;
    public Action<float, BUILDING_SIDE>                onCreateNewBuilding;
    /// <summary>
    /// True makes hazards move and false stops them; PlayerKeepRunning and PlayerDeath invoke it
    /// directly, while StartGenerateTemplate goes through NotifyOnMoveHazard.
    /// </summary>
    public Action<bool>                                onMoveHazard;

    public Action<ActiveProperties> onLoadPropertyAfterLoad;

    public Action<CHARACTER_TYPE, bool, CharacterResourceInfo, StoreContent> onSelectChangeCharater;
    /// <summary>
    /// Action kích hoạt khi bắt đầu scene Game Play
    /// </summary>
    public Action<CHARACTER_TYPE> onStartGame;
    /// <summary>
    /// Action tái kích hoạt lại Controller Player tại
    /// </summary>
    public Action<STATE_ACTION_PLAYER> OnRestartRunGame;
    /// <summary>
    /// Action kích hoạt khi bắt đầu tạo Building
    /// </summary>
    public Action<bool> OnStartCreateTemplate;
    /// <summary>
    /// Action kích hoạt khi start nhân vật chạy
    /// </summary>
    public Action              onStartRunOnBuilding;
    /// <summary>
    /// Action kích hoạt khi mở khóa nhân vật thành công
    /// </summary>
    public Action<CharacterResourceInfo> onUnLockNewCharacter;
    /// <summary>
    /// Action kích hoạt khi mở khóa thất bại
    /// </summary>
    public Action              onUnlockCharacterFail;
    /// <summary>
    /// Action cập nhật số lượng Vàng hiện tại
    /// </summary>
    public Action<long>        onUpdateGoldCurrent;

    ///<summary>
    /// Action active ui vàng, text met khi chơi xong
    /// </summary>
    public Action<bool>       OnActiveUIPanelTop;
    /// <summary>
    /// Carries GameModel.BloodCurrent as read at notify time, not the amount that was added or
    /// removed.
    /// </summary>
    public Action<int>        OnUpdateBlood;
    public Action<bool>       OnActiveBlood;
    public Action<bool>       OnEnableBlackBackground;
    public Action             onPlayerDeath;
    public Action             onPlayerDeathTest;
    public Action             onBackToLobby;

    public Action             OnShowEndGame;
    public Action             onCollectGold;
    public Action             OnKeepRunning;

    public Action             OnCollisionHazard;

    public Action<int>        OnNextTutorial;
    public Action<List<UserRankInfo>> OnUpdateRankInfo;
    public Action<string>             OnUpdateIndexOfUser;
    /// <summary>
    /// Carries the run's distance and collected coins, in that order, for the score display to
    /// recompute.
    /// </summary>
    public Action<long, long>         OnCalculateScore;
    public Action<long>               OnUpdateScore;

    public Action             OnStartTutorial;
    public Action             OnExitTutorial;
    public Action             OnResetStateTutorial;

    private bool _isInit;
    /// <summary>
    /// Runs its setup only on the first call. Model init comes before PropertyStore.Load, and the
    /// leaderboard database is initialised last.
    /// </summary>
    public void Init()
    {
        if (!_isInit)
        {
            _isInit = true;
            MonoSingleton<GameModel>.Api.Init();
            PropertyStore.Load(false);
            MonoSingleton<LeaderBoardFirebase>.Api.InitDatabase();
        }
    }
    #region Control - State Action
    public void CompletedActionState(STATE_ACTION_PLAYER endState)
    {
        // Both the blocking state and the last requested move are cleared; CallPlayerAction
        // refuses input while StateCurrent is JUMPING, so this call is what reopens input.
        MonoSingleton<GameModel>.Api.StateCurrent = STATE_ACTION_PLAYER.NONE;
        MonoSingleton<GameModel>.Api.StateTempCurrent = STATE_ACTION_PLAYER.NONE;
        NotifyonFreeAction();
    }
    /// <summary>
    /// When IsPlayTutorial is true every input goes straight to CallPlayerAction. When it is false,
    /// input is dropped unless it matches the current tutorial step, equals TutorialManager's
    /// collision state and GetDistanceTargetPosition returns 0 or more.
    /// </summary>
    public void ActionPlayer(STATE_ACTION_PLAYER state)
    {
        if (!MonoSingleton<GameModel>.Api.IsPlayTutorial)
        {
            STATE_ACTION_PLAYER nextTutorial = MonoSingleton<GameModel>.Api.getStateTutorialCurrent();
            Assert.True(true, "Step Tutorial NONE ");
            if (nextTutorial == state)
            {
                if (state == MonoSingleton<TutorialManager>.Api.StateTutorialCollision)
                {
                    float distance = MonoSingleton<TutorialManager>.Api.GetDistanceTargetPosition();
                    if (distance >= 0)
                    {
                        // The step only advances when TutorialManager reports a matching action,
                        // or when the expected move is anything other than LOW_JUMP. An unmatched
                        // LOW_JUMP still performs the move but leaves the step unchanged.
                        if (MonoSingleton<TutorialManager>.Api.IsCheckMacthAction() || nextTutorial != STATE_ACTION_PLAYER.LOW_JUMP)
                        {
                            CallPlayerAction(state);
                            // Example: with MaxStepTutorial 4, a step of 3 becomes 4. The tutorial
                            // is then marked as played and saved, templates start in tutorial
                            // mode, and blood is refilled to 100 before the step is announced.
                            MonoSingleton<GameModel>.Api.StepTutorial++;
                            if(MonoSingleton<GameModel>.Api.StepTutorial == MonoSingleton<GameModel>.Api.MaxStepTutorial &&
                                !MonoSingleton<GameModel>.Api.IsPlayTutorial)
                            {
                                MonoSingleton<GameModel>.Api.IsPlayTutorial = true;
                                MonoSingleton<GameModel>.Api.SavePlayTutorial();
                                NotifyOnStartCreateTemplate(true);
                                NotifyOnExitTutorial();
                                MonoSingleton<GameModel>.Api.BloodCurrent = 100;
                                NotifyOnUpdateBlood();
                            }
                            NotifyOnNextTutorial(MonoSingleton<GameModel>.Api.StepTutorial);
                            NotifyOnResetStateTutorial();
                        }
                        else
                        {
                            CallPlayerAction(state);
                        }
                        
                    }
                }
            }


        }
        else
        {
            CallPlayerAction(state);
        }
        
    }
    /// <summary>
    /// Input is refused while IsPlayerAction is false, which PlayerDeath sets, and while a left,
    /// right or low-jump move is still running.
    /// </summary>
    public void CallPlayerAction(STATE_ACTION_PLAYER state)
    {
        if (!MonoSingleton<GameModel>.Api.IsPlayerAction)
            return;
        if (MonoSingleton<GameModel>.Api.StateCurrent == STATE_ACTION_PLAYER.JUMPING)
            return;
        // The sound and StateTempCurrent are set for every state that passes the two gates,
        // including a repeated SLIDER that the switch then ignores.
        MonoSingleton<SoundManager>.Api.PlaySound(SoundName.Strafe);
        MonoSingleton<GameModel>.Api.StateTempCurrent = state;
        switch (state)
        {   
            case STATE_ACTION_PLAYER.RUN_LEFT:
                NotifyOnCallPlayerAction(STATE_ACTION_PLAYER.RUN_LEFT);
                // Left, right and low jump mark the player as JUMPING, so later input is dropped
                // until CompletedActionState resets the state.
                MonoSingleton<GameModel>.Api.StateCurrent = STATE_ACTION_PLAYER.JUMPING ;
                break;
            case STATE_ACTION_PLAYER.RUN_RIGHT:
                NotifyOnCallPlayerAction(STATE_ACTION_PLAYER.RUN_RIGHT);
                MonoSingleton<GameModel>.Api.StateCurrent = STATE_ACTION_PLAYER.JUMPING;
                break;
            case STATE_ACTION_PLAYER.SLIDER:
                // A slide is forwarded only when the player is not already sliding. SLIDER is
                // stored as StateCurrent, so it does not block other moves the way JUMPING does.
                if (MonoSingleton<GameModel>.Api.StateCurrent != STATE_ACTION_PLAYER.SLIDER)
                {
                    NotifyOnCallPlayerAction(STATE_ACTION_PLAYER.SLIDER);
                    MonoSingleton<GameModel>.Api.StateCurrent = STATE_ACTION_PLAYER.SLIDER;
                }
                    
                break;
            case STATE_ACTION_PLAYER.LOW_JUMP:
                NotifyOnCallPlayerAction(STATE_ACTION_PLAYER.LOW_JUMP);
                MonoSingleton<GameModel>.Api.StateCurrent = STATE_ACTION_PLAYER.JUMPING;
                break;
        }
    }
    
    /// <summary>
    /// Returns the most recently requested move. It can differ from StateCurrent, which holds
    /// JUMPING during left, right and low-jump moves.
    /// </summary>
    public STATE_ACTION_PLAYER GetStateTempCurrent()
    {
        return MonoSingleton<GameModel>.Api.StateTempCurrent;
    }
    public void RequestNextTutorial()
    {
    }
    #endregion


    #region Control Game - Logic
    /// <summary>
    /// Called from NotifyOnLoadPropertyAfterLoad before its listeners run. It copies the loaded
    /// properties into GameModel, puts the game in the lobby state and pushes the loaded gold total
    /// to the UI.
    /// </summary>
    private void loadGameToModel(ActiveProperties activeProperties)
    {
        MonoSingleton<GameModel>.Api.LoadPropertyAfterLoad(activeProperties);
        //Set State Game 
        MonoSingleton<GameState>.Api.StateGameCurrent = STATE_IN_GAME.LOBBY;
        ApiSingleton<GameControl>.Api.NotifyOnUpdateGoldCurrent();
    }
    #endregion Logic



    public void LoadPrefabCompleted()
    {

    }
    #region Attack Poision | HealingBlood | Shield

    public void HealingBloodPlayer(int blood)
    {
        // A positive amount is passed to the shared blood change; AttackDamageToPlayer passes a
        // negative one.
        MonoSingleton<GameModel>.Api.ChangeBloodPlayer(blood);
        NotifyOnUpdateBlood();
    }
    public void AttackDamageToPlayer(int damage)
    {
        // Damage is negated before it is applied. Death fires only when blood reads exactly 0
        // afterwards; any other result raises the collision event instead.
        MonoSingleton<GameModel>.Api.ChangeBloodPlayer(-damage);
        NotifyOnUpdateBlood();
        if (MonoSingleton<GameModel>.Api.BloodCurrent == 0)
        {
            Debug.LogError("Player Death");
            PlayerDeath();
        }
        else
        {
            ApiSingleton<GameControl>.Api.NotifyOnCollisionHazard();
        }
    }
    public void ShowKeepRunnging()
    {
        // CountKeep is incremented before the comparison. Example: with MaxKeepRunning 1, the
        // first call raises it from 0 to 1 and offers to keep running; the second raises it to 2
        // and shows the end game.
        if ((++MonoSingleton<GameModel>.Api.CountKeep) <= MonoSingleton<GameModel>.Api.MaxKeepRunning)
        {
            NotifyOnKeepRunning();
        }
        else
        {
            NotifyOnShowEndGame();
        }
    }
    public void PlayerKeepRunning(bool isKeep)
    {
        if (isKeep)
        {
            // A revived player restarts with 50 blood, not the 100 given when the tutorial ends.
            MonoSingleton<GameModel>.Api.BloodCurrent = 50;
            
            NotifyOnUpdateBlood();
            ApiSingleton<GameControl>.Api.onMoveHazard(true);
            STATE_ACTION_PLAYER sessionNewRun = STATE_ACTION_PLAYER.LOW_JUMP;
            // The restart move points back toward x = 0: a player right of centre runs left, and
            // one at or left of centre runs right. The initial LOW_JUMP value is always replaced.
            if (MonoSingleton<RunningManView>.Api.transform.position.x > 0)
            {
                sessionNewRun = STATE_ACTION_PLAYER.RUN_LEFT;
            }
            else
            {
                sessionNewRun = STATE_ACTION_PLAYER.RUN_RIGHT;
            }
            NotifyOnRestartRunGame(sessionNewRun);
            // Clearing StateCurrent and re-enabling IsPlayerAction undoes the input lock that
            // PlayerDeath and earlier moves left, so CallPlayerAction accepts input again.
            MonoSingleton<GameModel>.Api.StateCurrent = STATE_ACTION_PLAYER.NONE;
            MonoSingleton<GameModel>.Api.StateTempCurrent = sessionNewRun;
            MonoSingleton<GameModel>.Api.IsPlayerAction = true;

        }
        else
        {
            NotifyOnShowEndGame();
        }
    }
    #endregion Attack Poision | HealingBlood | Shield


    #region SELECT CHARACTER

    /// <summary>
    /// NEXT and PREV ask StoreManager for the neighbouring character type; any other value keeps
    /// the current index. The index is saved before SelectCharacter() broadcasts it.
    /// </summary>
    public void SelectCharacter(SELECT_CHARACTER select)
    {

        int indexSelected = MonoSingleton<GameModel>.Api.SelectedCharacterCurrent;
        int minIndex = MonoSingleton<CharacterManager>.Api.GetMinIndexCharacter();
        int maxIndex = MonoSingleton<CharacterManager>.Api.GetMaxIndexCharacter();

        switch (select)
        {
            case SELECT_CHARACTER.NEXT:
                indexSelected = (int)MonoSingleton<StoreManager>.Api.GetNextTypeCharacter((CHARACTER_TYPE)indexSelected);
                break;
            case SELECT_CHARACTER.PREV:
                indexSelected = (int)MonoSingleton<StoreManager>.Api.GetPrevTypeCharacter((CHARACTER_TYPE)indexSelected);
                break;
        }
        CHARACTER_TYPE selectCharacter = (CHARACTER_TYPE)indexSelected;
        MonoSingleton<GameModel>.Api.SelectedCharacterCurrent = indexSelected;
        MonoSingleton<GameModel>.Api.SaveCharacterSelected();
        SelectCharacter();
    }
    public void SelectCharacter()
    {
        // Unlock status, resource info and store entry are all looked up from the saved
        // SelectedCharacterCurrent index. The store entry comes from the character's keyStore.
        bool isUnLock = MonoSingleton<GameModel>.Api.CheckUnLockCharacter(MonoSingleton<GameModel>.Api.SelectedCharacterCurrent);
        CharacterResourceInfo characterRes = MonoSingleton<CharacterManager>.Api.GetCharacterInfo((CHARACTER_TYPE)MonoSingleton<GameModel>.Api.SelectedCharacterCurrent);
        StoreContent storeContent = MonoSingleton<StoreManager>.Api.GetStoreContent(characterRes.keyStore);
        NotifyOnSelectChangeCharater((CHARACTER_TYPE)MonoSingleton<GameModel>.Api.SelectedCharacterCurrent, isUnLock, characterRes, storeContent);
    }
    #endregion SELECT CHARACTER
    #region Game - Play
    public void StartGame()
    {
        // Order matters here: the model is reset before the score event so listeners receive the
        // cleared distance and coins. The game is saved before the per-run reset, and the GAMEPLAY
        // state is set only after onStartGame has been raised.
        MonoSingleton<GoogleMobileAdsDemoScript>.Api.ShowAds(30, 30);
        MonoSingleton<GameModel>.Api.ResetModel();
        NotifyOnCalculateScore();

        MonoSingleton<GameModel>.Api.SaveGame();

        resetGame();
        CHARACTER_TYPE charIndex = (CHARACTER_TYPE)MonoSingleton<GameModel>.Api.SelectedCharacterCurrent;
        FirebaseAnalytics.LogEvent("Play_Gameplay_Char", "Character", charIndex.ToString());
        FirebaseAnalytics.LogEvent("Play_Gameplay_User", "UserName", MonoSingleton<GameModel>.Api.MyUserRank.UserName);
        NotifyonStartGame(charIndex);
        MonoSingleton<GameState>.Api.StateGameCurrent = STATE_IN_GAME.GAMEPLAY;
        NotifyOnActiveUIPanelTop(false);
    }
    public void PlayerDeath()
    {
        
        // The final score is pushed before input is disabled and the death events fire; hazards
        // are stopped last.
        ApiSingleton<GameControl>.Api.NotifyOnUpdateScore(MonoSingleton<ScoreManager>.Api.CurrentScore);
        MonoSingleton<GameModel>.Api.IsPlayerAction = false;
        ApiSingleton<GameControl>.Api.NotifyOnPlayerDeathTest();
        ApiSingleton<GameControl>.Api.NotifyOnPlayerDeath();
        ApiSingleton<GameControl>.Api.onMoveHazard(false);
    }
    private void resetGame()
    {
        MonoSingleton<GameTime>.Api.ResetTime();
        MonoSingleton<GameModel>.Api.ResetModel();
        MonoSingleton<CharacterModel>.Api.ResetModel();
        NotifyOnUpdateBlood();
    }
    /// <summary>
    /// Turns input back on and shows the top panel, the run start and the blood bar, in that order.
    /// </summary>
    public void StartNewRun()
    {
        MonoSingleton<GameModel>.Api.IsPlayerAction = true;
        NotifyOnActiveUIPanelTop(true);
        NotifyonStartRunOnBuilding();
        NotifyOnActiveBlood(true);
    }
    public void StartGenerateTemplate()
    {
        NotifyOnMoveHazard(true);
        // The flag passed is IsPlayTutorial itself. When the tutorial has not been played, its
        // state is reset before it starts so it begins from a clean state.
        NotifyOnStartCreateTemplate(MonoSingleton<GameModel>.Api.IsPlayTutorial);
        if (!MonoSingleton<GameModel>.Api.IsPlayTutorial)
        {
            NotifyOnResetStateTutorial();
            NotifyOnStartTutorial();
        }
    }
    #endregion Game - Play


    //Store - Payment


    public void PaymentStore(StoreContent storeContent, TYPE_PAYMENT typePayment)
    {
        // Both analytics events are logged before dispatch, so every attempt is recorded whether
        // or not it succeeds. A payment type other than the three handled ones does nothing
        // further.
        FirebaseAnalytics.LogEvent("Payment_Type", "Type", typePayment.ToString());
        FirebaseAnalytics.LogEvent("Payment_Content", "Type", storeContent.ContentKey.ToString());

        switch (typePayment)
        {
            case TYPE_PAYMENT.GOLD:
                PaymentByGold(storeContent);
                break;
            case TYPE_PAYMENT.INAPP:
                PaymentByInApp(storeContent);
                break;
            case TYPE_PAYMENT.ADS_VIDEO:
                PaymentByAds(storeContent);
                break;
        }
    }
    private void PaymentByGold(StoreContent storeContent)
    {
        long costGold = storeContent.CostGold;
        long currGold = MonoSingleton<GameModel>.Api.GoldCurrent;
        // The check includes equality. Example: with 100 gold and a cost of 100 the purchase goes
        // through and leaves 0. The gold is deducted and shown before the item is granted and the
        // game is saved.
        if (currGold >= costGold)
        {
            MonoSingleton<GameModel>.Api.ChangeGoldCurrent(-costGold);
            NotifyOnUpdateGoldCurrent();
            BuyStoreSuccess(storeContent);
            MonoSingleton<GameModel>.Api.SaveGame();
        }
        else
        {
            BuyStoreFail(storeContent);
        }
    }
    private void PaymentByInApp(StoreContent storeContent)
    {
        // Only records the key when no purchase is pending, so an earlier pending key is kept. The
        // grant itself happens later in BuyInAppSuccess.
        if (string.IsNullOrEmpty(MonoSingleton<GameModel>.Api.KeyStoreBuying))
        {
            MonoSingleton<GameModel>.Api.KeyStoreBuying = storeContent.ContentKey;
        }
    }
    public void BuyInAppSuccess(string idProduct)
    {
        // The pending key is tried first. If it finds nothing, or finds an entry whose product id
        // differs from the one reported, the entry is looked up by idProduct instead. The key is
        // then cleared, the item granted and the game saved.
        StoreContent product = MonoSingleton<StoreManager>.Api.GetStoreContent(MonoSingleton<GameModel>.Api.KeyStoreBuying);
        if (product == null)
        {
            product = MonoSingleton<StoreManager>.Api.GetStoreContentByIdProduct(idProduct);
        }
        else if (product.Product.id_Product != idProduct)
        {
            product = MonoSingleton<StoreManager>.Api.GetStoreContentByIdProduct(idProduct);
        }
        MonoSingleton<GameModel>.Api.KeyStoreBuying = string.Empty;
        BuyStoreSuccess(product);
        MonoSingleton<GameModel>.Api.SaveGame();
    }

    /// <summary>
    /// Passed as the video callback in PaymentByAds; it grants whatever the pending store key
    /// points to and clears that key.
    /// </summary>
    public void WatchAdsSuccess()
    {
        StoreContent product = MonoSingleton<StoreManager>.Api.GetStoreContent(MonoSingleton<GameModel>.Api.KeyStoreBuying);
        MonoSingleton<GameModel>.Api.KeyStoreBuying = string.Empty;
        BuyStoreSuccess(product);
        MonoSingleton<GameModel>.Api.SaveGame();
    }
    private void PaymentByAds(StoreContent storeContent)
    {
        // Unlike the in-app path, this always overwrites the pending key, so the item granted is
        // the one from the latest ad request.
        MonoSingleton<GameModel>.Api.KeyStoreBuying = storeContent.ContentKey;
        FirebaseAnalytics.LogEvent("Unlock_Hero_By_Video_Ads");
        //Gọi Api Ad Video
        MonoSingleton<GoogleMobileAdsDemoScript>.Api.CallBackShowVideo(WatchAdsSuccess);
    }

    private void BuyStoreSuccess(StoreContent storeContent)
    {
        // Only CHARACTER content grants anything: the character is found by the content key,
        // unlocked in the model and announced. THEME and COIN entries have no effect.
        switch (storeContent.TypeContent)
        {
            case TYPE_CONTENT.CHARACTER:
                CharacterResourceInfo characterInfo = MonoSingleton<CharacterManager>.Api.GetCharacterInfo(storeContent.ContentKey);
                MonoSingleton<GameModel>.Api.UnlockNewCharacter(characterInfo.characterType);
                NotifyOnUnlockNewCharacter(characterInfo);
                break;
            case TYPE_CONTENT.THEME:
                break;
            case TYPE_CONTENT.COIN:
                break;
        }
    }
    private void BuyStoreFail(StoreContent storeContent)
    {
        // Only a failed CHARACTER purchase raises an event; the other content types fail without
        // notice.
        switch (storeContent.TypeContent)
        {
            case TYPE_CONTENT.CHARACTER:
                NotifyOnUnLockFail();
                break;
            case TYPE_CONTENT.THEME:
                break;
            case TYPE_CONTENT.COIN:
                break;
        }
    }
    public void AddNewGold(long addGold)
    {
        MonoSingleton<SoundManager>.Api.PlaySound(SoundName.Coin);
        // Collected gold counts twice: toward the run's coin score and toward the saved gold
        // total.
        UpdateScoreCoin(addGold);
        MonoSingleton<GameModel>.Api.ChangeGoldCurrent(addGold);
        NotifyOnUpdateGoldCurrent();
    }

    public void BackToLobby()
    {
        // The rank is updated while the run's score is still held by ScoreManager, before the
        // state changes to LOBBY and the game is saved.
        UpdateMyRank();
        MonoSingleton<SoundManager>.Api.PlayBg(SoundName.MainSound, true, false);
        MonoSingleton<GameState>.Api.StateGameCurrent = STATE_IN_GAME.LOBBY;
        NotifyOnActiveUIPanelTop(false);
        NotifyOnBackToLobby();
        MonoSingleton<GameModel>.Api.SaveGame();
        MonoSingleton<GoogleMobileAdsDemoScript>.Api.ShowAds(30, 30);
    }

    public void SaveUserName(string userName)
    {
        // The new name is written onto the rank object returned by GetMyUserRank, persisted, and
        // then UpdateMyRank refreshes the leaderboard position.
        UserRankInfo userRankInfo = GetMyUserRank();
        userRankInfo.UserName = userName;
        MonoSingleton<GameModel>.Api.SaveUserRank();
        MonoSingleton<GameModel>.Api.SaveGame();
        UpdateMyRank();
    }

    public UserRankInfo GetMyUserRank()
    {
        return MonoSingleton<GameModel>.Api.MyUserRank;
    }
    public void UpdateMyRank()
    {
        UserRankInfo myRank = GetMyUserRank();
        FirebaseAnalytics.LogEvent("Get_Score ", "Score" , MonoSingleton<ScoreManager>.Api.CurrentScore);
        // Only a strictly higher score replaces the record. Example: stored 120 and current 150
        // set both HighScore and Scores to 150 and save them; a current score of 120 changes
        // nothing.
        if (MonoSingleton<ScoreManager>.Api.CurrentScore > myRank.Scores)
        {
            FirebaseAnalytics.LogEvent("Get_HighScore", "Score", MonoSingleton<ScoreManager>.Api.CurrentScore);
            MonoSingleton<GameModel>.Api.HighScore = 
                myRank.Scores = MonoSingleton<ScoreManager>.Api.CurrentScore;
            MonoSingleton<GameModel>.Api.SaveUserRank();
            MonoSingleton<GameModel>.Api.SaveGame();
        }

        // DistanceRank keeps the larger of itself and this run's distance.
        if (MonoSingleton<GameModel>.Api.DistanceRank < MonoSingleton<GameModel>.Api.MetInGame)
        {
            MonoSingleton<GameModel>.Api.DistanceRank = MonoSingleton<GameModel>.Api.MetInGame;
        }
        NotifyOnUpdateIndexOfUser();
    }
    
    /// <summary>
    /// Distance replaces the stored value, while UpdateScoreCoin adds to its total; both then
    /// recompute the score.
    /// </summary>
    public void UpdateScoreMet(long met)
    {
        MonoSingleton<GameModel>.Api.MetInGame = met;
        NotifyOnCalculateScore();
    }
    public void UpdateScoreCoin(long addGold)
    {
        MonoSingleton<GameModel>.Api.CoinInGame += addGold;
        NotifyOnCalculateScore();
    }
    #region Game Notify

    public void NotifyOnCallPlayerAction(STATE_ACTION_PLAYER endState)
    {
        if (onCallPlayerAction != null)
        {
            onCallPlayerAction(endState);
        }
    }
    public void NotifyOnPlayerAction(Vector3 end, float direction, STATE_ACTION_PLAYER endState)
    {
        if(onPlayerAction != null)
        {
            onPlayerAction(end, direction , endState);
        }
    }

    public void NotifyOnCreateNewBuilding(float disResidual , BUILDING_SIDE buildingSide)
    {
        if(onCreateNewBuilding != null)
        {
            onCreateNewBuilding(disResidual , buildingSide);
        }
    }

    public void NotifyOnMoveHazard(bool isMove)
    {
        if(onMoveHazard != null)
        {
            onMoveHazard(isMove);
        }
    }


    public void NotifyOnLoadPropertyAfterLoad(ActiveProperties activeProperties)
    {
        // The model is loaded first so listeners see the loaded data. The selected character is
        // broadcast after them so character UI reflects the loaded selection.
        loadGameToModel(activeProperties);
        if (onLoadPropertyAfterLoad != null)
        {
            onLoadPropertyAfterLoad(activeProperties);
        }
        ApiSingleton<GameControl>.Api.SelectCharacter();
    }

    public void NotifyOnSelectChangeCharater(CHARACTER_TYPE characterType, bool isUnlock, CharacterResourceInfo characterInfo, StoreContent storeContent)
    {
        if(onSelectChangeCharater != null)
        {
            onSelectChangeCharater(characterType , isUnlock , characterInfo , storeContent);
        }

    }
    public void NotifyonStartGame(CHARACTER_TYPE charactertype)
    {
        if(onStartGame != null)
        {
            onStartGame(charactertype);
        }
    }
    public void NotifyonStartRunOnBuilding()
    {
        if(onStartRunOnBuilding != null)
        {
            onStartRunOnBuilding();
        }
    }

    public void NotifyOnUnlockNewCharacter(CharacterResourceInfo characterInfo)
    {
        if (onUnLockNewCharacter != null)
        {
            onUnLockNewCharacter(characterInfo);
        }
    }
    public void NotifyOnUnLockFail()
    {
        if (onUnlockCharacterFail != null)
        {
            onUnlockCharacterFail();
        }
    }
    public void NotifyOnUpdateGoldCurrent()
    {
        if(onUpdateGoldCurrent != null)
        {
            // Sends the current gold total read from the model, so it serves after both spending
            // and earning.
            onUpdateGoldCurrent(MonoSingleton<GameModel>.Api.GoldCurrent);
        }
    }

    public void NotifyOnActiveUIPanelTop(bool isActive)
    {
        if(OnActiveUIPanelTop != null)
        {
            OnActiveUIPanelTop(isActive);
        }
    }
    public void NotifyonFreeAction()
    {
        if(onFreeAction != null)
        {
            onFreeAction();
        }
    }
    public void NotifyOnPlayerDeath()
    {
        if(onPlayerDeath != null)
        {
            onPlayerDeath();
        }
    }
    public void NotifyOnPlayerDeathTest()
    {
        if(onPlayerDeathTest != null)
        {
            onPlayerDeathTest();
        }
    }
    public void NotifyOnCollectGold()
    {
        if(onCollectGold != null)
        {
            onCollectGold();
        }
    }
    public void NotifyOnUpdateBlood()
    {
        if(OnUpdateBlood != null)
        {
            // Sends GameModel.BloodCurrent as read at notify time.
            OnUpdateBlood(MonoSingleton<GameModel>.Api.BloodCurrent);
        }
    }
    public void NotifyOnActiveBlood(bool isActive)
    {
        if(OnActiveBlood != null)
        {
            OnActiveBlood(isActive);
        }
    }
    public void NotifyOnBackToLobby()
    {
        if(onBackToLobby != null)
        {
            onBackToLobby();
        }
    }

    public void NotifyOnKeepRunning()
    {
        if(OnKeepRunning != null)
        {
            OnKeepRunning();
        }
    }

    public void NotifyOnShowEndGame()
    {
        if (OnShowEndGame != null)
        {
            OnShowEndGame();
        }
    }
    public void  NotifyOnRestartRunGame(STATE_ACTION_PLAYER action)
    {
        if (OnRestartRunGame != null)
        {
            OnRestartRunGame(action);
        }
    }
    public void NoitfyOnEnableBlackBackground(bool isActive)
    {
        if(OnEnableBlackBackground != null)
        {
            OnEnableBlackBackground(isActive);
        }
    }
    public void NotifyOnStartCreateTemplate(bool isTutorial)
    {
        if(OnStartCreateTemplate != null)
        {
            OnStartCreateTemplate(isTutorial);
        }
    }
    
    public void  NotifyOnNextTutorial(int StepTutorial)
    {
        if(OnNextTutorial != null)
        {
            OnNextTutorial(StepTutorial);
        }
    }
    public void NotifyOnStartTutorial()
    {
        if(OnStartTutorial != null)
        {
            OnStartTutorial();
        }
    }
    public void NotifyOnResetStateTutorial()
    {
        if(OnResetStateTutorial != null)
        {
            OnResetStateTutorial();
        }
    }
    public void NotifyOnExitTutorial()
    {
        if(OnExitTutorial != null)
        {
            OnExitTutorial();
        }
    }
    
    public void NotifyOnUpdateRankInfo(List<UserRankInfo> userRankList)
    {
        if(OnUpdateRankInfo != null)
        {
            OnUpdateRankInfo(userRankList);
        }
    }
    public void NotifyOnCalculateScore()
    {
        if (OnCalculateScore != null)
        {
            // Arguments come straight from the model, so callers must update MetInGame or
            // CoinInGame before calling.
            OnCalculateScore(MonoSingleton<GameModel>.Api.MetInGame, MonoSingleton<GameModel>.Api.CoinInGame);
        }
    }
    public void NotifyOnUpdateScore(long Score)
    {
        if(OnUpdateScore != null)
        {
            OnUpdateScore(Score);
        }
    }
    public void NotifyOnUpdateIndexOfUser()
    {
        if(OnUpdateIndexOfUser != null)
        {
            // Sends only the user name; listeners are expected to find that user's position
            // themselves.
            OnUpdateIndexOfUser(MonoSingleton<GameModel>.Api.MyUserRank.UserName);
        }
    }
    public void NotifyOnCollisionHazard()
    {
        if(OnCollisionHazard != null)
        {
            OnCollisionHazard();
        }
    }

    #endregion
}
