/*
 * Builds UI views on objects of the cover page's canvas and drives them with signals, pointer
 * events, taps and engine time. Each test starts the game first, so the context's signals, sound
 * manager and analytics events exist before a view is added. Components go on with AddComponent,
 * and a frame or more is run so they initialise before the test uses them. The tests cover button
 * scaling, the sound toggle, the back button, localisation and the single and double dance
 * buttons' scoring.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using TabTale;
using TabTale.Analytics;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Zenmenia.Tests
{
	public class UiTests
	{
		// An object of the cover page's canvas with the given components, as the scene would hold it.
		private static GameObject OnCoverPage(string pName, params System.Type[] pComponents)
		{
			GameObject tObject = EngineHost.FindByPath("CoverPage/Canvas/" + pName);
			// Adds each listed component type in order to the object found at that path.
			foreach (System.Type tType in pComponents) tObject.AddComponent(tType);
			return tObject;
		}

		private static void SetField(object pTarget, string pField, object pValue)
		{
			// Sets a public or non-public instance field by reflection; if no field has that name,
			// GetField returns null and SetValue throws.
			pTarget.GetType().GetField(pField, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(pTarget, pValue);
		}

		private static List<AnalyticsEvent> Events(GameContext ctx)
		{
			return ((AnalyticsServiceStandIn)ctx.Get<IAnalyticsService>()).Events;
		}

		// A single dance button whose ring has shrunk to pRingScale, with the score bar beside it; the scores it sends are collected.
		private static DanceSceneCameraButton DanceButton(GameContext ctx, float pRingScale, List<int> pScores)
		{
			// The score bar is set up before the button, so its fill can be checked once a score
			// arrives.
			OnCoverPage("ScoreBar", typeof(Image), typeof(TShowScoreBarView));
			ctx.Get<TShowSendScoreSignal>().AddListener(pScores.Add);
			DanceSceneCameraButton tButton = OnCoverPage("DanceButton", typeof(DanceSceneCameraButton)).GetComponent<DanceSceneCameraButton>();
			// Shrinks the ring child before Init; the ring's scale at the tap decides the score.
			tButton.transform.FindChild("Image - Button - BG").localScale = Vector3.one * pRingScale;
			EngineHost.RunFrames(1);
			tButton.Init();
			// Places the button with tap data (100, 50) and marks it tappable.
			tButton.SetButtonPosition(new TallenorDanceOneButtonClickData(100f, 50f), true, new Vector3(5f, 5f, 0f));
			return tButton;
		}

		// Nothing in the game sends the touch signals; they are the only way into their commands.
		[Fact]
		public void TouchDownAndUpScaleAButtonAndBack()
		{
			GameContext ctx = GameHost.Start();
			Transform tButton = OnCoverPage("Button").transform;
			ctx.Get<GameUITouchDownAnimationSignal>().Dispatch(tButton);
			// Touch down scales the button to 1.1; touch up sets it back to 1.
			Assert.Equal(Vector3.one * 1.1f, tButton.localScale);
			ctx.Get<GameUITouchUpAnimationSignal>().Dispatch(tButton);
			Assert.Equal(Vector3.one, tButton.localScale);
		}

		[Fact]
		public void NameButtonGrowsWhilePressedAndSendsItsNameOnTap()
		{
			GameContext ctx = GameHost.Start();
			GameObject tObject = OnCoverPage("Button", typeof(Image));
			// Starts at 0.8, so the test can tell that pointer-up restores the earlier scale
			// rather than setting it to one.
			tObject.transform.localScale = Vector3.one * 0.8f;
			TallenorNameButtonView tButton = tObject.AddComponent<TallenorNameButtonView>();
			SetField(tButton, "selfButtonName", "HomeButton");
			List<string> tNames = new List<string>();
			ctx.Get<GameCommonNameButtonSignal>().AddListener(tNames.Add);
			// Two frames let the view initialise and read its starting scale before it is pressed.
			EngineHost.RunFrames(2);
			tButton.OnPointerDown(new PointerEventData(EventSystem.current));
			Assert.Equal(Vector3.one * 1.1f, tObject.transform.localScale);
			tButton.OnPointerUp(new PointerEventData(EventSystem.current));
			Assert.Equal(Vector3.one * 0.8f, tObject.transform.localScale);
			EngineHost.Tap(tObject);
			// A tap sends the button's name once.
			Assert.Equal(new List<string> { "HomeButton" }, tNames);
		}

		[Fact]
		public void MusicButtonTurnsAllSoundOffAndOn()
		{
			GameContext ctx = GameHost.Start();
			SoundManager tSound = ctx.Get<SoundManager>();
			GameObject tObject = OnCoverPage("Music", typeof(Image));
			// A 4×4 sprite serves as the "on" image, so Assert.Same can check that the second
			// click puts back this exact sprite.
			Sprite tOn = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
			tObject.GetComponent<Image>().sprite = tOn;
			GameMusicSettingButtonView tButton = tObject.AddComponent<GameMusicSettingButtonView>();
			// A sound on the Main layer is playing before the click, so the test can see that
			// muting stops it.
			tSound.PlaySound(CustomSoundMapping.Map.CommonButtonClick);
			EngineHost.RunFrames(1);
			// The scene wires the button's click to OnClick.
			tButton.OnClick();
			Assert.True(tSound.IsLayerMuted(SoundLayer.Music));
			Assert.Empty(tSound.GetPlaying(SoundLayer.Main));
			Assert.Same(tButton.switchSprite, tObject.GetComponent<Image>().sprite);
			Assert.False(ctx.Get<GamePluginManager>().MusicIsOn);
			tButton.OnClick();
			Assert.False(tSound.IsLayerMuted(SoundLayer.Music));
			Assert.Same(tOn, tObject.GetComponent<Image>().sprite);
			// Expects the two clicks to log Sound_Off and then Sound_On as Cover_Page Clicks
			// values.
			Assert.Equal(new[] { "Sound_Off", "Sound_On" }, Events(ctx).FindAll(e => e.name == "Cover_Page").ConvertAll(e => (string)e.parameters["Clicks"]).ToArray());
		}

		[Fact]
		public void MusicButtonOpensShowingTheSetting()
		{
			GameContext ctx = GameHost.Start();
			// The setting is turned off before the button exists; on its first frame the button
			// takes that state and mutes the music.
			ctx.Get<GamePluginManager>().MusicIsOn = false;
			GameMusicSettingButtonView tButton = OnCoverPage("Music", typeof(Image), typeof(GameMusicSettingButtonView)).GetComponent<GameMusicSettingButtonView>();
			EngineHost.RunFrames(1);
			Assert.False(tButton.isOn);
			Assert.True(ctx.Get<SoundManager>().IsLayerMuted(SoundLayer.Music));
		}

		[Theory]
		[InlineData(RuntimePlatform.Android, true)]
		[InlineData(RuntimePlatform.IPhonePlayer, false)]
		public void BackButtonOnTheCoverPageQuitsOnlyOnAndroid(RuntimePlatform pPlatform, bool pQuits)
		{
			GameContext ctx = GameHost.Start();
			// The platform is set after Start, before the back button is handled.
			EngineHost.Platform = pPlatform;
			// The back button counts as handled on both platforms; only quitting and the CoverPage
			// event depend on the platform.
			Assert.True(ctx.Get<BackButtonService>().HandleBackButton());
			Assert.Equal(pQuits, EngineHost.QuitRequested);
			Assert.Equal(pQuits, Events(ctx).Exists(e => e.name == "CoverPage" && (string)e.parameters["Clicks"] == "Andriod_BackButton"));
		}

		[Theory]
		[InlineData("ja-JP", GameLanguage.Japanese, "language_ja")]
		[InlineData("zh-TW", GameLanguage.ChineseSimplified, "language_zh_hans")]
		[InlineData("fr-FR", GameLanguage.English, "language_en")]
		public void LabelShowsTheTextOfTheDeviceLanguageOrEnglish(string pCulture, GameLanguage pLanguage, string pTable)
		{
			CultureInfo tCulture = CultureInfo.CurrentUICulture;
			// The culture is swapped only around Start and put back in finally, even if Start
			// throws.
			CultureInfo.CurrentUICulture = new CultureInfo(pCulture);
			GameContext ctx;
			try { ctx = GameHost.Start(); }
			finally { CultureInfo.CurrentUICulture = tCulture; }
			Assert.Equal(pLanguage, ctx.Get<GamePluginManager>().Language);
			Assert.Equal(pTable, GameLocalization.language);
			GameObject tLabel = OnCoverPage("Label", typeof(Text));
			// The text holds a key; the localise view replaces it. All three cases expect "Nice
			// Work!".
			tLabel.GetComponent<Text>().text = "txt_showend_nicework";
			tLabel.AddComponent<GameUILocalizeView>();
			EngineHost.RunFrames(1);
			Assert.Equal("Nice Work!", tLabel.GetComponent<Text>().text);
		}

		/// <summary>
		/// Ring scale to score: 1 gives 60, 0.5 gives 80, 0.25 gives 70.
		/// </summary>
		[Theory]
		[InlineData(1f, 60)]
		[InlineData(0.5f, 80)]
		[InlineData(0.25f, 70)]
		public void DanceButtonScoresATapByHowFarItsRingHasShrunk(float pRingScale, int pScore)
		{
			GameContext ctx = GameHost.Start();
			List<int> tScores = new List<int>();
			DanceSceneCameraButton tButton = DanceButton(ctx, pRingScale, tScores);
			EngineHost.Tap(tButton.mButtonObj);
			EngineHost.RunSeconds(0.4f);
			// No score is sent 0.4 s after the tap; it arrives by 0.6 s.
			Assert.Empty(tScores);
			EngineHost.RunSeconds(0.2f);
			Assert.Equal(new List<int> { pScore }, tScores);
			// The bar fills to score / 100; a score of 80 gives 0.8.
			Assert.Equal(pScore / 100f, EngineHost.FindByPath("CoverPage/Canvas/ScoreBar").GetComponent<Image>().fillAmount, 3);
			EngineHost.RunSeconds(0.5f);
			// A destroyed Unity object compares equal to null, so this checks that the button is
			// gone 0.5 s later.
			Assert.True(tButton == null);
		}

		[Fact]
		public void DanceButtonThatCannotBeTappedScoresNothing()
		{
			GameContext ctx = GameHost.Start();
			List<int> tScores = new List<int>();
			DanceSceneCameraButton tButton = DanceButton(ctx, 0.5f, tScores);
			// Placing the button again with tapping off means the tap that follows sends no score.
			tButton.SetButtonPosition(new TallenorDanceOneButtonClickData(100f, 50f), false, Vector3.zero);
			EngineHost.Tap(tButton.mButtonObj);
			EngineHost.RunSeconds(1f);
			Assert.Empty(tScores);
		}

		[Fact]
		public void DoubleDanceButtonScoresEachTapAndGoesWhenBothAreDone()
		{
			GameContext ctx = GameHost.Start();
			List<int> tScores = new List<int>();
			ctx.Get<TShowSendScoreSignal>().AddListener(tScores.Add);
			DanceSceneDoubleButton tButton = OnCoverPage("DoubleButton", typeof(DanceSceneDoubleButton)).GetComponent<DanceSceneDoubleButton>();
			// Each score and effect array is filled from the child pair named with the suffixes 1
			// and 2.
			tButton.mScorePerfect = Pair(tButton, "Perfect");
			tButton.mScoreGood = Pair(tButton, "Good");
			tButton.mScoreCool = Pair(tButton, "Cool");
			tButton.mScoreMiss = Pair(tButton, "Miss");
			tButton.mTralling = System.Array.ConvertAll(Pair(tButton, "Trail"), g => g.GetComponent<ParticleSystem>());
			tButton.mBoom = System.Array.ConvertAll(Pair(tButton, "Boom"), g => g.GetComponent<ParticleSystem>());
			// Only the first button's ring is shrunk to 0.5; the second keeps its own scale.
			tButton.transform.FindChild("Obj - Button - Dance - DoubleClick1/Image - Button - BG").localScale = Vector3.one * 0.5f;
			EngineHost.RunFrames(1);
			tButton.Init();
			tButton.setButtonPosition(new TallenorDanceTwoButtonClickData(0f, 0f, 300f, 400f), true, Vector3.zero);
			// With the buttons at (0, 0) and (300, 400), the flash is turned to atan(400 / 300),
			// which is about 53.13 degrees.
			Assert.Equal(53.13f, tButton.transform.FindChild("Obj - Flash").localEulerAngles.z, 1);
			EngineHost.Tap(tButton.mButton1Obj);
			EngineHost.RunSeconds(0.2f);
			EngineHost.Tap(tButton.mButton2Obj);
			EngineHost.RunSeconds(0.6f);
			// The first tap scores 50 and shows Perfect; the second, 0.2 s later, scores 40 and
			// shows Good.
			Assert.Equal(new List<int> { 50, 40 }, tScores);
			Assert.True(tButton.mScorePerfect[0].activeSelf && tButton.mScoreGood[1].activeSelf);
			EngineHost.RunSeconds(0.5f);
			Assert.True(tButton == null);
		}

		private static GameObject[] Pair(Component pRoot, string pName)
		{
			// Finds the children named pName + "1" and pName + "2"; if either is missing,
			// FindChild returns null and reading gameObject throws.
			return new[] { pRoot.transform.FindChild(pName + "1").gameObject, pRoot.transform.FindChild(pName + "2").gameObject };
		}
	}
}
