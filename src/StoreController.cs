/*
 * Runs a shop screen that keeps the player's gem count in the PlayerPrefs key "Gold" and mirrors
 * it in PlayerGold, which the methods that change gems write back to that key. Real-money packs go
 * through the Soomla store: a BuyGoldPack method records which pack was chosen and starts the
 * purchase, and Update later polls the Soomla currency balance and credits the matching gem amount
 * when that balance rises. Rewarded videos from Chartboost or Unity Ads end in Add30Gems. Free
 * characters are unlocked through rate, like and download flows that share the FreeCharID key set
 * by the box-showing methods.
 */
using UnityEngine;
using System;
using Soomla.Store;
using UnityEngine.UI;
using ChartboostSDK;
using UnityEngine.Advertisements;


namespace Soomla.Store.ValmeraAssets
{
    public class StoreController : MonoBehaviour
    {
        /// <summary>
        /// Built in Start with HandleShowResult as its callback and passed to every Unity Ads Show
        /// call, so the ad result reaches that method.
        /// </summary>
        private ShowOptions options;
        
        public GameObject DefaultSelectedChar;
        public Text GoldNumber;
        /// <summary>
        /// Looked up by name in Start, so these popups must be active when the scene starts;
        /// GameObject.Find only returns active objects.
        /// </summary>
        private GameObject RateBox, MessageBox, ExitGameBox;
        private GameObject LikeBox, PleaseWaitBox, GiftCodeBox;

        /// <summary>
        /// In-memory copy of the "Gold" pref; the on-screen number comes from the pref itself, so a
        /// change shows only after it is written back.
        /// </summary>
        private int PlayerGold;
        /// <summary>
        /// StoreOriGold is the last Soomla balance already accounted for; a poll that finds
        /// StoreGold above it is taken as a finished purchase.
        /// </summary>
        private int StoreGold, StoreOriGold;
        /// <summary>
        /// Stays 0 until a Buy method runs; with 0, a balance rise updates the baseline and saves
        /// but credits no gems.
        /// </summary>
        private int GoldPackChoice;
        /// <summary>
        /// Accumulates frame time so the Soomla balance is read about every two seconds rather than
        /// every frame.
        /// </summary>
        private float second;
        /// <summary>
        /// Set by the Rate and Like box methods and used as the PlayerPrefs key of the character
        /// being unlocked.
        /// </summary>
        private string FreeCharID;

        private int CheatCountTap, DeleteCountPlayerPref;
        
		void Awake()
        {
            // Awake runs before Start, so the store is initialized before Start reads the starting
            // balance.
            SoomlaStore.Initialize(new StoreAssets());
        }
        void OnEnable()
        {
            // Paired with the removal in OnDisable so a disabled or destroyed controller stops
            // receiving Chartboost completions.
            Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
        }
        void OnDisable()
        {
            Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
        }
        void Start()
        {
            options = new ShowOptions
            {
                resultCallback = HandleShowResult
            };
            callSelectDefaultChar();

            // Writes the key when missing so it exists for later reads.
            if (!PlayerPrefs.HasKey("Gold"))
            {
                PlayerPrefs.SetInt("Gold", 0);
                PlayerGold = PlayerPrefs.GetInt("Gold");
            }
            else
            {
                PlayerGold = PlayerPrefs.GetInt("Gold");
            }

            // The lookups must happen before CloseBox hides the popups, otherwise Find would no
            // longer see them.
            RateBox = GameObject.Find("RateBox");
            MessageBox = GameObject.Find("MessageBox");
            ExitGameBox = GameObject.Find("ExitGameBox");
            LikeBox = GameObject.Find("LikeBox");
            PleaseWaitBox = GameObject.Find("PleaseWaitBox");
            GiftCodeBox = GameObject.Find("GiftCodeBox");
            CloseBox();

            // Baseline for the purchase poll in Update.
            StoreOriGold = StoreInventory.GetItemBalance("gold_currency_id");
            HideSmallBanner();
        }

    
        void Update()
        {
            GoldNumber.text = PlayerPrefs.GetInt("Gold").ToString();
            second += Time.deltaTime;
            // The timer resets to 0 rather than subtracting 2, so time past the threshold is
            // dropped.
            if (second > 2f)
            {
                second = 0;
                StoreGold = StoreInventory.GetItemBalance("gold_currency_id");
                // Example: baseline 100, a pack 2 purchase raises the balance to 200; the next
                // poll sets the baseline to 200 and adds 11000 to PlayerGold. Only the rise is
                // detected; its size and the number of purchases behind it do not change the
                // credit, which follows GoldPackChoice alone.
                if (StoreGold > StoreOriGold)
                {
                    StoreOriGold = StoreGold;
                    if (GoldPackChoice == 1)
                    {
                        PlayerGold += 2000;
                        MessageBoxShow("You have bought 2.000 Gems successfully!");
                        if(GoogleAnalytics.instance) GoogleAnalytics.instance.LogScreen ("SOLD Gold_pack_1");
                    }
                    else if (GoldPackChoice == 2)
                    {
                        PlayerGold += 11000;
                        MessageBoxShow("You have bought 11.000 Gems successfully!");
                        if(GoogleAnalytics.instance) GoogleAnalytics.instance.LogScreen ("SOLD Gold_pack_2");
                    }
                    else if (GoldPackChoice == 3)
                    {
                        PlayerGold += 50000;
                        MessageBoxShow("You have bought 50.000 Gems!");
                        if(GoogleAnalytics.instance) GoogleAnalytics.instance.LogScreen ("SOLD Gold_pack_3");
                    }
                    PlayerPrefs.SetInt("Gold", PlayerGold);
                    PlayerPrefs.Save();
                }
            }

            // Escape is how Unity reports the Android back key; GetKey stays true while held, so
            // the exit box is re-shown every frame.
            if (Application.platform == RuntimePlatform.Android)
            {
                if (Input.GetKey(KeyCode.Escape))
                {
                    ExitBoxShow();
                }
            }
        }

        public void callSelectDefaultChar()
        {
        }

       
        /// <summary>
        /// Gems are not credited here; Update credits them when the polled balance rises. StoreGold
        /// is read but StoreOriGold is left alone so that rise is still detected.
        /// </summary>
        public void BuyGoldPack1()
        {
            GoldPackChoice = 1;
            MessageBoxShow("Please don't leave the SHOP until Gems are added to your game");
            if(GoogleAnalytics.instance) GoogleAnalytics.instance.LogScreen ("Press Gold_pack_1 Button");
            try
            {
                StoreInventory.BuyItem("gold_pack_1_id");
                StoreGold = StoreInventory.GetItemBalance("gold_currency_id");
            }
            catch (Exception e)
            {
                Debug.Log("SOOMLA/UNITY" + e.Message);
                CloseBox();
                MessageBoxShow("Opps, please try again");
            }
        }
        public void BuyGoldPack2()
        {
            GoldPackChoice = 2;
            MessageBoxShow("Please don't leave the SHOP until Gems are added to your game");
            if(GoogleAnalytics.instance) GoogleAnalytics.instance.LogScreen ("Press Gold_pack_2 Button");
            try
            {
                StoreInventory.BuyItem("gold_pack_2_id");
                StoreGold = StoreInventory.GetItemBalance("gold_currency_id");
            }
            catch (Exception e)
            {
                Debug.Log("SOOMLA/UNITY" + e.Message);
                CloseBox();
                MessageBoxShow("Opps, please try again");
            }
        }
        public void BuyGoldPack3()
        {
            GoldPackChoice = 3;
            MessageBoxShow("Please don't leave the SHOP until Gems are added to your game");
            if(GoogleAnalytics.instance) GoogleAnalytics.instance.LogScreen ("Press Gold_pack_3 Button");
            try
            {
                StoreInventory.BuyItem("gold_pack_3_id");
                StoreGold = StoreInventory.GetItemBalance("gold_currency_id");
            }
            catch (Exception e)
            {
                Debug.Log("SOOMLA/UNITY" + e.Message);
                CloseBox();
                MessageBoxShow("Opps, please try again");
            }
        }
        public void ExitBoxShow()
        {
            CloseBox();
            ExitGameBox.SetActive(true);
        }
        public void ExitGame()
        {
            Application.Quit();
        }
        public void CloseBox()
        {
        	 // Hides every direct child of the "PopUp" object, which is found again on each call
        	 // and must itself be active.
        	 foreach (Transform child in GameObject.Find("PopUp").transform)
        	 {
                 child.gameObject.SetActive(false);
             }
        }
        public void MessageBoxShow(string TextMessage)
        {
            CloseBox();
            MessageBox.SetActive(true);
            // The text is found after the box is activated, since Find cannot reach children of an
            // inactive box.
            GameObject.Find("MessageBox/Box/TextMess").GetComponent<Text>().text = TextMessage;
        }

        public void ShowPleaseWaitBox(string TextMessage)
        {
            CloseBox();
            PleaseWaitBox.SetActive(true);
            GameObject.Find("PleaseWaitBox/Box/TextMess").GetComponent<Text>().text = TextMessage;
        }
        public void GiftCodeBoxShow()
        {
            CloseBox();
            GiftCodeBox.SetActive(true);
        }
     

        /// <summary>
        /// Flushes pending pref writes before the "game" scene replaces this one.
        /// </summary>
        public void BackToGame()
        {
            PlayerPrefs.Save();
            Application.LoadLevel("game");
        }

        /// <summary>
        /// The price is subtracted as given and written without Save; it is flushed by a later Save
        /// such as the one in BackToGame.
        /// </summary>
        public void PlayerBuyItem(int ItemPrice)
        {
            PlayerGold = PlayerGold - ItemPrice;
            PlayerPrefs.SetInt("Gold", PlayerGold);
        }

        /// <summary>
        /// Does not close other popups first, unlike the other show methods.
        /// </summary>
        public void RateBoxShowToGetFreeChar(string CharID)
        {
            RateBox.SetActive(true);
            FreeCharID = CharID;
        }
        public void LikeBoxShowToGetFreeChar(string CharID)
        {
            LikeBox.SetActive(true);
            FreeCharID = CharID;
        }

        public void RateGame()
        {
            // Unlocking happens only when the stored value is exactly "false"; any other value
            // takes the already-got branch.
            if (PlayerPrefs.GetString(FreeCharID) == "false")
            {
                PlayerPrefs.SetString(FreeCharID, "true");
                PlayerPrefs.SetString("SelectedDeTu", FreeCharID);
            }
            else
            {
                print("You got already");
            }
            // "Rated" is set once and never cleared here, except by DeletePlayerPref.
            if (!PlayerPrefs.HasKey("Rated"))
            {
                PlayerPrefs.SetString("Rated", "true");
                print("chua rate lan nao, hien thong bao len");
            }
            else
            {
                print("da rated, ko hien nua");
            }
            CloseBox();
            // Invoke looks the method up by name, so a rename breaks it silently; the one-second
            // delay lets the thank-you box appear after CloseBox.
            Invoke("GetFreeCharAlert", 1);
            PlayerPrefs.Save();
            Application.OpenURL(PlayerPrefs.GetString("URL_GAME"));
        }
        public void DownloadAdsAndGetReward1()
        {
            string AdsClubUrl = "com.dorvevio.supergodkame";
            // A reward with the same ID is rebuilt on every call; its AnyTimeOnce schedule lets
            // CanGive succeed only until it has been given once.
            Reward Rw = new VirtualItemReward(AdsClubUrl, "DownloadAdsAndGetReward1", "gold_currency_id", 500);
            Rw.Schedule = Schedule.AnyTimeOnce();
            if (Reward.GetReward(AdsClubUrl).CanGive())
            {
                Reward.GetReward(AdsClubUrl).Give();
                // Both baselines are reset to the new balance so the reward's own currency rise is
                // not mistaken by Update for a pack purchase, e.g. 100 becoming 600 is absorbed
                // here.
                StoreOriGold = StoreGold = StoreInventory.GetItemBalance("gold_currency_id");
                PlayerGold += 500;
                PlayerPrefs.SetInt("Gold", PlayerGold);
                MessageBoxShow("+500 Gems");
                Application.OpenURL("market://details?id=com.dorvevio.supergodkame");
            }
            else
            {
                MessageBoxShow("You've already got this reward");
                Application.OpenURL("market://details?id=com.dorvevio.supergodkame");
            }
        }
        public void DownloadAdsAndGetReward2()
        {
            // Same unlock rule as RateGame, with a different store page opened afterward.
            if (PlayerPrefs.GetString(FreeCharID) == "false")
            {
                PlayerPrefs.SetString(FreeCharID, "true");
                PlayerPrefs.SetString("SelectedDeTu", FreeCharID);
            }
            else
            {
                print("You got already");
            }

            CloseBox();
            Invoke("GetFreeCharAlert", 1);
            PlayerPrefs.Save();
            Application.OpenURL("market://details?id=com.dorvevio.na2");
        }
        public void LikeFB()
        {
            if (PlayerPrefs.GetString(FreeCharID) == "false")
            {
                PlayerPrefs.SetString(FreeCharID, "true");
                // Stores the unlocked ID under "SelectedItem", whereas the rate and download flows
                // use "SelectedDeTu".
                PlayerPrefs.SetString("SelectedItem", FreeCharID);
            }
            else
            {
                print("You got already");
            }
            CloseBox();
            Invoke("GetFreeCharAlert", 1);
            PlayerPrefs.Save();
            Application.OpenURL(PlayerPrefs.GetString("URL_FACEBOOK"));
        }
        public void GetFreeCharAlert()
        {
            MessageBoxShow("Thank you!");
        }

        public void ShowAdNow()
        {
            
            // Chartboost is tried first; if it has no video, a new one is requested for next time
            // and the Unity Ads placement is tried instead.
            if (Chartboost.hasRewardedVideo(CBLocation.Default))
            {
                Chartboost.showRewardedVideo(CBLocation.Default);
                Debug.Log("-----test rewarded video: Chartboost--- hasRewardedVideo=true");
            }
            else
            {
                Debug.Log("-----test rewarded video: Chartboost--- hasRewardedVideo=false--- tim video UnityAds");
                Chartboost.cacheRewardedVideo(CBLocation.Default);
                if (Advertisement.IsReady("rewardedVideo"))
                {
                    Debug.Log("-----test rewarded video: UnityAds--- IsReady=true");
                    Advertisement.Show("rewardedVideo", options);
                }
                else
                {
                    MessageBoxShow("There is no video to watch, please come back later");
                }
            }
            
            
        }
        /// <summary>
        /// Only a finished ad grants gems; skipped and failed results just show a message.
        /// </summary>
        private void HandleShowResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log("The ad was successfully shown.");
                    Add30Gems();
                     Debug.Log("-----test rewarded video: UnityAds--- Rewarded successfully");
                    break;
                case ShowResult.Skipped:
                    Debug.Log("The ad was skipped before reaching the end.");
                    MessageBoxShow("Opps.Seems you skipped video before reaching the end.");
                    break;
                case ShowResult.Failed:
                    Debug.LogError("The ad failed to be shown.");
                    MessageBoxShow("The video failed to be shown.");
                    break;
            }
        }
        /// <summary>
        /// The reward amount Chartboost reports is only logged; the credit is the fixed amount in
        /// Add30Gems.
        /// </summary>
        void didCompleteRewardedVideo(CBLocation location, int reward)
        {
            Add30Gems();
            Debug.Log(string.Format("didCompleteRewardedVideo: reward {0} at location {1}", reward, location));
            
        }


        /// <summary>
        /// Adds 20 gems and shows a message matching that amount.
        /// </summary>
        public void Add30Gems()
        {
            PlayerGold += 20;
            PlayerPrefs.SetInt("Gold", PlayerGold);
            MessageBoxShow("20 Gems have been added!");
        
        }
        public void DontHaveVideo()
        {
            MessageBoxShow("Don't have any videos at this time. Please come back later.");
        }
        public void CheatGold()
        {
            // The count lives only in this instance, so it restarts when the scene reloads; the
            // 21st tap triggers the grant and resets it.
            CheatCountTap += 1;
            print(CheatCountTap);
            if (CheatCountTap > 20)
            {
                print("50000gems added by cheat");
                PlayerGold += 50000;
                PlayerPrefs.SetInt("Gold", PlayerGold);
                CheatCountTap = 0;
                if(GoogleAnalytics.instance) GoogleAnalytics.instance.LogScreen ("Cheat Gold Button");
            }
        }
        public void DeletePlayerPref()
        {
           DeleteCountPlayerPref += 1;
            print(DeleteCountPlayerPref);
            if (DeleteCountPlayerPref > 20)
            {
                print("DeleteCountPlayerPref");
                // Removes every pref, including the gem count and all unlock flags; PlayerGold is
                // zeroed to match, but StoreOriGold keeps its old value.
                PlayerPrefs.DeleteAll();
                PlayerGold = 0;
                DeleteCountPlayerPref = 0;
                if(GoogleAnalytics.instance) GoogleAnalytics.instance.LogScreen ("Delete PlayerPref Button");
            }
        }
         private void HideSmallBanner()
        {
        }
    }
}
