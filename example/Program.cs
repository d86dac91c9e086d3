// The start: does the engine's part of starting the game and no more. It loads the main scene (its root holds the game's
// context view) and the cover page, runs frames, and reads commands from standard input (see the README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;

public static class Program
{
	static void Main()
	{
		RegisterScenes();
		EngineHost.LoadScene("Main");
		UnityEngine.Object.DontDestroyOnLoad(EngineHost.FindByPath("Main"));
		EngineHost.LoadScene("CoverPage");
		EngineHost.RunSeconds(1f);
		Console.WriteLine("Loaded: Main, " + EngineHost.CurrentScene);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = Words(line.Trim());
			if (words.Length == 0) continue;
			try
			{
				if (!Run(words) || EngineHost.QuitRequested) break;
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e);
			}
		}
		EngineHost.SendApplicationQuit();
	}

	// The scenes of the game, by the names that GameData.GetSceneName gives, each with its scene manager on its root.
	public static void RegisterScenes()
	{
		EngineHost.RegisterScene("Main", typeof(GameRoot));
		EngineHost.RegisterScene("CoverPage", typeof(GameCoverPageManager));
		EngineHost.RegisterScene("Map", typeof(GameMapSceneManager));
		EngineHost.RegisterScene("Home", typeof(GameRoleSceneManager));
		EngineHost.RegisterScene("Dressup", typeof(GameDressupSceneManager));
		EngineHost.RegisterScene("MakeUp", typeof(GameMakeupSceneManager));
		EngineHost.RegisterScene("Spa", typeof(GameSpaSceneManager));
		EngineHost.RegisterScene("Nail", typeof(GameNailSceneManager));
		EngineHost.RegisterScene("Party", typeof(GamePartySceneManager));
		EngineHost.RegisterScene("PhotoStudio", typeof(GamePhotoSceneManager));
		EngineHost.RegisterScene("CoverShoot", typeof(GameCoverShootSceneManager));
		EngineHost.ContentLoading = ApplyContent;
	}

	// What the scenes and prefabs that are not here hold that the game's code needs, in the tap line's own form (PATH Component
	// field=value ...). PATH starts with a scene's name, or a prefab's Resources path or bundle file (* stands for any text).
	public static readonly string[] Content =
	{
		// A model bundle holds one skinned part; the face parts that the role design morphs hold a morph.
		"*.bdl/Model SkinnedMeshRenderer",
		"model_basic_*_head_*.bdl/Model MegaMorph",
		"makeup_eyecolor_*.bdl/Model MegaMorph",
		"makeup_eyebrow_*.bdl/Model MegaMorph",
		"makeup_eyelash_*.bdl/Model MegaMorph",
		// Dress-up and make-up: the scene's pose states, girl pickers, Done buttons (the dress-up's and the picker's) and buttons back
		// to the map, the make-up's Next; the item prefabs' item views; the tabs' view, its Button wired.
		"Dressup GameDressupSceneManager selectRoleEffectObjs=Effect0,Effect1,Effect2,Effect3 \"targetAnimatorController=Idle,Blend Tree>Idle\" nextButton=Canvas/DressupNext selectRoleNextButton=Canvas/SelectRoleNext",
		"Dressup/Canvas/SelectAda GameSelectCharacterView characterType=Ada",
		"Dressup/Canvas/SelectBella GameSelectCharacterView characterType=Bella",
		"Dressup/Canvas/SelectKelly GameSelectCharacterView characterType=Kelly",
		"Dressup/Canvas/SelectRegina GameSelectCharacterView characterType=Regina",
		"Dressup/Canvas/DressupHome TallenorNameButtonView selfButtonName=DressupHome",
		"Dressup/Canvas/DressupNext TallenorNameButtonView selfButtonName=DressupNext",
		"Dressup/Canvas/SelectRoleNext TallenorNameButtonView selfButtonName=SelectRoleNext",
		"MakeUp/Canvas/MakeupHomeButton TallenorNameButtonView selfButtonName=MakeupHomeButton",
		"MakeUp/Canvas/MakeupNextButton TallenorNameButtonView selfButtonName=MakeupNextButton",
		"UIPrefabs/Dressup_Item_button GameMakeupWearItemView",
		"UIPrefabs/Makeup_Click_Item_Prefab GameMakeupWearItemView",
		"UIPrefabs/Makeup_*Drag_Item_Prefab GameMakeupPaintItemView",
		"UIPrefabs/Makeup_Painting_Item_Prefab GameMakeupPaintingItemView",
		"UIPrefabs/Dressup_Category_* GameDressupCategoryView",
		"UIPrefabs/Dressup_Category_* Button onClick=GameDressupCategoryView.OnClick",
		"UIPrefabs/Makeup_Category_* GameDressupCategoryView",
		"UIPrefabs/Makeup_Category_* Button onClick=GameDressupCategoryView.OnClick",
		// Make-up: the UI camera (one unit a screen pixel); the main camera on a stand that takes it down by its height, so that it
		// looks at the face where the placeholder head lies (the girl's origin); the drag tool that a picked paint item sets up, with
		// the layer it is held in; the tips of the categories that ask for one.
		"MakeUp/UICamera Camera tag=UICamera orthographic=true orthographicSize=384",
		"MakeUp/CameraStand Transform localPosition=0,-1.46,0",
		"MakeUp/CameraStand/MainCamera Camera tag=MainCamera",
		"MakeUp/Canvas/DragTool GameMakeupDragToolView parentTrans=Canvas/DragLayer",
		"MakeUp/Canvas/EyeShadowTip GameToolTipView targetCategoryType=Makeup_EyeShadow",
		"MakeUp/Canvas/LipstickTip GameToolTipView targetCategoryType=Makeup_Lipstick",
		"MakeUp/Canvas/LipglossTip GameToolTipView targetCategoryType=Makeup_Lipgloss",
		"MakeUp/Canvas/CheekTip GameToolTipView targetCategoryType=Makeup_Cheek",
		"MakeUp/Canvas/EyelineTip GameToolTipView targetCategoryType=Makeup_Eyeline",
		// Nail salon: the hand's intro state that the scene waits for, its item list (a scroll whose control holds the grid), its button
		// back to the map; the item prefabs' drag view; the tabs' view with its Button wired.
		"Nail GameNailSceneManager targetAnimController=hand_start",
		"Nail/HomeButton TallenorNameButtonView selfButtonName=HomeButton",
		"Nail/ItemScroll/Gride_CategoryItems GridLayoutGroup",
		"Nail/ItemScroll ScrollRect",
		"Nail/ItemScroll CCScrollControl m_Grid=ItemScroll/Gride_CategoryItems",
		"UIPrefabs/Nail_Drag_Item_Prefab GameNailDragItemView",
		"UIPrefabs/Nail_Drag_SmallItem_Prefab GameNailDragItemView",
		"UIPrefabs/Nail_Category_* GameNailCategoryView",
		"UIPrefabs/Nail_Category_* Button onClick=GameNailCategoryView.OnClick",
		// Nail salon: the UI camera (one unit a screen pixel); the tips of the categories; the ring models, which are meshes. The
		// hand hangs from the wrist half a metre before the nail camera, clear of the girl's body, its fingers one above another:
		// each finger's nail models (slots 1 and 6, 2 and 7, ...) have their mesh at its tip; in the hand, each finger's nail
		// collider lies just behind its nail, its ring collider to its right with both hands' ring anchors, and the accessory's
		// collider at the wrist.
		"Nail/UICamera Camera tag=UICamera orthographic=true orthographicSize=384",
		"Nail/ShapeTip GameToolTipView targetCategoryType=Nail_Shape",
		"Nail/PolishTip GameToolTipView targetCategoryType=Nail_Polish",
		"Nail/PatternTip GameToolTipView targetCategoryType=Nail_Pattern",
		"Nail/RingTip GameToolTipView targetCategoryType=Nail_Ring",
		"Nail/AccessoriesTip GameToolTipView targetCategoryType=Nail_Accessories",
		"Nail/Ring/models/ring_* MeshRenderer",
		"nail_nail_item_0*1.bdl/Model SkinnedMeshRenderer sharedMesh=0.044,1.877,-0.2,0.04,0.04,0",
		"nail_nail_item_0*6.bdl/Model SkinnedMeshRenderer sharedMesh=0.044,1.877,-0.2,0.04,0.04,0",
		"nail_nail_item_0*2.bdl/Model SkinnedMeshRenderer sharedMesh=0.044,1.817,-0.2,0.04,0.04,0",
		"nail_nail_item_0*7.bdl/Model SkinnedMeshRenderer sharedMesh=0.044,1.817,-0.2,0.04,0.04,0",
		"nail_nail_item_0*3.bdl/Model SkinnedMeshRenderer sharedMesh=0.044,1.757,-0.2,0.04,0.04,0",
		"nail_nail_item_0*8.bdl/Model SkinnedMeshRenderer sharedMesh=0.044,1.757,-0.2,0.04,0.04,0",
		"nail_nail_item_0*4.bdl/Model SkinnedMeshRenderer sharedMesh=0.044,1.697,-0.2,0.04,0.04,0",
		"nail_nail_item_0*9.bdl/Model SkinnedMeshRenderer sharedMesh=0.044,1.697,-0.2,0.04,0.04,0",
		"nail_nail_item_0*5.bdl/Model SkinnedMeshRenderer sharedMesh=0.044,1.637,-0.2,0.04,0.04,0",
		"nail_nail_item_0*0.bdl/Model SkinnedMeshRenderer sharedMesh=0.044,1.637,-0.2,0.04,0.04,0",
		"model_basic_001_hand_001.bdl/Model/nail_collider01 MeshCollider sharedMesh=0.044,1.877,-0.21,0.04,0.04,0",
		"model_basic_001_hand_001.bdl/Model/nail_collider01 NailColliderObject m_NailCategoryType=Nail_Shape",
		"model_basic_001_hand_001.bdl/Model/ring_collider01 MeshCollider sharedMesh=-0.056,1.877,-0.21,0.04,0.04,0",
		"model_basic_001_hand_001.bdl/Model/ring_collider01 NailColliderObject m_NailCategoryType=Nail_Ring",
		"model_basic_001_hand_001.bdl/Model/ring_collider01 NailRingObject m_LeftRingObj=Model/ring_collider01/left m_RightRingObj=Model/ring_collider01/right",
		"model_basic_001_hand_001.bdl/Model/nail_collider02 MeshCollider sharedMesh=0.044,1.817,-0.21,0.04,0.04,0",
		"model_basic_001_hand_001.bdl/Model/nail_collider02 NailColliderObject m_NailCategoryType=Nail_Shape",
		"model_basic_001_hand_001.bdl/Model/ring_collider02 MeshCollider sharedMesh=-0.056,1.817,-0.21,0.04,0.04,0",
		"model_basic_001_hand_001.bdl/Model/ring_collider02 NailColliderObject m_NailCategoryType=Nail_Ring",
		"model_basic_001_hand_001.bdl/Model/ring_collider02 NailRingObject m_LeftRingObj=Model/ring_collider02/left m_RightRingObj=Model/ring_collider02/right",
		"model_basic_001_hand_001.bdl/Model/nail_collider03 MeshCollider sharedMesh=0.044,1.757,-0.21,0.04,0.04,0",
		"model_basic_001_hand_001.bdl/Model/nail_collider03 NailColliderObject m_NailCategoryType=Nail_Shape",
		"model_basic_001_hand_001.bdl/Model/ring_collider03 MeshCollider sharedMesh=-0.056,1.757,-0.21,0.04,0.04,0",
		"model_basic_001_hand_001.bdl/Model/ring_collider03 NailColliderObject m_NailCategoryType=Nail_Ring",
		"model_basic_001_hand_001.bdl/Model/ring_collider03 NailRingObject m_LeftRingObj=Model/ring_collider03/left m_RightRingObj=Model/ring_collider03/right",
		"model_basic_001_hand_001.bdl/Model/nail_collider04 MeshCollider sharedMesh=0.044,1.697,-0.21,0.04,0.04,0",
		"model_basic_001_hand_001.bdl/Model/nail_collider04 NailColliderObject m_NailCategoryType=Nail_Shape",
		"model_basic_001_hand_001.bdl/Model/ring_collider04 MeshCollider sharedMesh=-0.056,1.697,-0.21,0.04,0.04,0",
		"model_basic_001_hand_001.bdl/Model/ring_collider04 NailColliderObject m_NailCategoryType=Nail_Ring",
		"model_basic_001_hand_001.bdl/Model/ring_collider04 NailRingObject m_LeftRingObj=Model/ring_collider04/left m_RightRingObj=Model/ring_collider04/right",
		"model_basic_001_hand_001.bdl/Model/nail_collider05 MeshCollider sharedMesh=0.044,1.637,-0.21,0.04,0.04,0",
		"model_basic_001_hand_001.bdl/Model/nail_collider05 NailColliderObject m_NailCategoryType=Nail_Shape",
		"model_basic_001_hand_001.bdl/Model/ring_collider05 MeshCollider sharedMesh=-0.056,1.637,-0.21,0.04,0.04,0",
		"model_basic_001_hand_001.bdl/Model/ring_collider05 NailColliderObject m_NailCategoryType=Nail_Ring",
		"model_basic_001_hand_001.bdl/Model/ring_collider05 NailRingObject m_LeftRingObj=Model/ring_collider05/left m_RightRingObj=Model/ring_collider05/right",
		"model_basic_001_hand_001.bdl/Model/accessories_collider MeshCollider sharedMesh=0.044,1.96,-0.21,0.2,0.06,0",
		"model_basic_001_hand_001.bdl/Model/accessories_collider NailColliderObject m_NailCategoryType=Nail_Accessories",
		"Party/Canvas/PickTip active=false",
		"Party/Canvas/CategoryTip0 active=false",
		"Party/Canvas/CategoryTip1 active=false",
		"Party/Canvas/CategoryTip2 active=false",
		"Party/Canvas/CategoryTip3 active=false",
		"Party/Canvas/CategoryTip4 active=false",
		"Party/Canvas/CategoryTip5 active=false",
		"Party/darkSceneShield active=false",
		"Party GamePartySceneManager initDanceStep=DesignScene tipSelectCharacterObjs=Canvas/PickTip tipCompleteCategoryShield=Canvas/CategoryTip tipCompleteCategoryObjs=Canvas/CategoryTip0,Canvas/CategoryTip1,Canvas/CategoryTip2,Canvas/CategoryTip3,Canvas/CategoryTip4,Canvas/CategoryTip5 targetAnimController=Idle,PreEnter_1,Enter_1>Idle,PreEnter_2,Enter_2>Idle,PreEnter_3,Enter_3>Idle,PreEnter_4,Enter_4>Idle,Exit_1_2,Exit_3_4,light_start>Idle,light_start_1>Idle,light_start_2>Idle,light_start_3>Idle,mask_pumpkin>Idle,mask_start_1,mask_start_2,mask_start_3,mask_fear_1>Idle,mask_fear_2>Idle,mask_fear_3>Idle",
		// Photo studio: the particle effects that its button plays; backdrop panels of the screen's size on a canvas of that size, the
		// live-camera backdrops, the id buttons (found by name); its photo pop-up.
		"PhotoStudio GamePhotoSceneManager photoParticleEffects=Effect0,Effect1,Effect2",
		"PhotoStudio/Canvas CanvasScaler",
		"PhotoStudio/Canvas RectTransform sizeDelta=1024,768",
		"PhotoStudio/Canvas/Backdrop0 GamePhotoBgImageView selfBgIndex=0",
		"PhotoStudio/Canvas/Backdrop1 GamePhotoBgImageView selfBgIndex=1",
		"PhotoStudio/Canvas/Backdrop2 GamePhotoBgImageView selfBgIndex=2",
		"PhotoStudio/Canvas/Backdrop0 RectTransform sizeDelta=1024,768",
		"PhotoStudio/Canvas/Backdrop1 RectTransform sizeDelta=1024,768",
		"PhotoStudio/Canvas/Backdrop2 RectTransform sizeDelta=1024,768",
		"PhotoStudio/Canvas/FrontCamera GamePhotoRealBgImageView selfBgType=RealBg_FrontCamera",
		"PhotoStudio/Canvas/BackCamera GamePhotoRealBgImageView selfBgType=RealBg_BackCamera",
		"\"PhotoStudio/Canvas/Button - SwitchToCameraImageBg\" GameIdButtonView targetButtonId=Photo_SwitchToCamera",
		"\"PhotoStudio/Canvas/Button - ChangeFrontOrBackCamera\" GameIdButtonView targetButtonId=Photo_ChangeCamera",
		"\"PhotoStudio/Canvas/Button - SwitchToImageBg\" GameIdButtonView targetButtonId=Photo_SwitchToImageBg",
		"\"PhotoStudio/Canvas/Button - PickImageFromAlbum\" GameIdButtonView targetButtonId=Photo_PickImageByAlbum",
		"\"PhotoStudio/Canvas/Button - ScreenShot\" GameIdButtonView targetButtonId=Photo_ScreenShot",
		"\"PhotoStudio/Canvas/Button - ParticleEffect\" GameIdButtonView targetButtonId=Photo_ParticleEffect",
		"UIPrefabs/PhotoStudio_Photo_Prefab GamePhotoStudioPhotoPopupView",
		"UIPrefabs/PhotoStudio_Photo_Prefab/Save Button onClick=GamePhotoStudioPhotoPopupView.OnSaveClicked",
		"UIPrefabs/PhotoStudio_Photo_Prefab/Close Button onClick=GamePhotoStudioPhotoPopupView.DisappearPopupView",
		// Cover shoot: its camera, which the scene manager resets, its button back to the map, and the cover picker's three covers
		// and confirm button.
		"CoverShoot/Camera Camera tag=MainCamera",
		"CoverShoot/Camera CoverShootCameraAni mCameraPos=0,1,-10 mCameraAngel=0,0,0",
		"CoverShoot/HomeButton GameLoadLevelButtonView targetSceneId=Map",
		"UIPrefabs/CoverShoot_SelectCover_Prefab GameCoverShootCoverPopupView",
		"UIPrefabs/CoverShoot_SelectCover_Prefab/Cover0 CoverView mCoverIndex=Visionplay_ID mPopupView=",
		"UIPrefabs/CoverShoot_SelectCover_Prefab/Cover0 Button onClick=CoverView.CoverClicked",
		"UIPrefabs/CoverShoot_SelectCover_Prefab/Cover1 CoverView mCoverIndex=Ella_ID mPopupView=",
		"UIPrefabs/CoverShoot_SelectCover_Prefab/Cover1 Button onClick=CoverView.CoverClicked",
		"UIPrefabs/CoverShoot_SelectCover_Prefab/Cover2 CoverView mCoverIndex=TallenorBook_ID mPopupView=",
		"UIPrefabs/CoverShoot_SelectCover_Prefab/Cover2 Button onClick=CoverView.CoverClicked",
		"UIPrefabs/CoverShoot_SelectCover_Prefab/Confirm Button onClick=GameCoverShootCoverPopupView.OnConfirmClicked",
		// Party: the shield under the category tip, which a tap clears; the button that starts the dance, the dance's girl pickers and
		// effect buttons and photo button; the spider and mouse effects, whose animation the girls' fright lasts.
		"Party/Canvas/CategoryTip TallenorNameButtonView selfButtonName=CategoryTip",
		"Party/Canvas/SwitchToPlayDance TallenorNameButtonView selfButtonName=SwitchToPlayDance",
		"Party/Canvas/PartyEffectApple TallenorNameButtonView selfButtonName=PartyEffectApple",
		"Party/Canvas/PartyEffectSpider TallenorNameButtonView selfButtonName=PartyEffectSpider",
		"Party/Canvas/PartyEffectPaper TallenorNameButtonView selfButtonName=PartyEffectPaper",
		"Party/Canvas/PartyEffectBubble TallenorNameButtonView selfButtonName=PartyEffectBubble",
		"Party/Canvas/PartyEffectFeather TallenorNameButtonView selfButtonName=PartyEffectFeather",
		"Party/Canvas/PartyEffectDoublePaper TallenorNameButtonView selfButtonName=PartyEffectDoublePaper",
		"Party/Canvas/PartyEffectStar TallenorNameButtonView selfButtonName=PartyEffectStar",
		"Party/Canvas/PartyEffectMouse TallenorNameButtonView selfButtonName=PartyEffectMouse",
		"Party/Canvas/PartyEffectLight TallenorNameButtonView selfButtonName=PartyEffectLight",
		"Party/Canvas/PartyEffectPumpkin TallenorNameButtonView selfButtonName=PartyEffectPumpkin",
		"Party/Canvas/TakeScreenShot TallenorNameButtonView selfButtonName=TakeScreenShot",
		"Show/party_effect_spider Animation",
		"Show/party_effect_mouse Animation",
		"Party/Canvas/PartyCharacater1 GamePartyCharacterToggleView",
		"Party/Canvas/PartyCharacater2 GamePartyCharacterToggleView",
		"Party/Canvas/PartyCharacater3 GamePartyCharacterToggleView",
		"Party/Canvas/PartyCharacater4 GamePartyCharacterToggleView",
		// The gesture view on the main scene; its two-finger drag recogniser follows two fingers.
		"Main/FingerGestures GameFingerGestureView",
		"Main/FingerGestures/twoFingerDragRecognizer DragRecognizer RequiredFingerCount=2",
		// Home: the camera on the four girls (orthographic along +z, as the drag's line from the touch along +z needs), the UI root
		// with one character view per girl, and the button that moves on once the picked girl is dressed.
		"Home/mainCamera Transform tag=MainCamera localPosition=1000,0,-4",
		"Home/mainCamera Camera orthographic=true orthographicSize=1.5",
		"Home/Canvas Transform tag=sceneuiroot",
		"Home/Canvas/Ada GameHomeCharacterView characterType=Ada",
		"Home/Canvas/Bella GameHomeCharacterView characterType=Bella",
		"Home/Canvas/Kelly GameHomeCharacterView characterType=Kelly",
		"Home/Canvas/Regina GameHomeCharacterView characterType=Regina",
		"Home/Canvas/Play GameRoleDressAndLoadLevelButtonView targetSceneId=Map",
		// Cover page: the button that opens the map and logs its click.
		"CoverPage/Canvas/Play GameLoadLevelButtonView targetSceneId=Map",
		"CoverPage/Canvas/Play GameButtonFlurryView eventName=Cover_Page parameterNams=Clicks parameterValues=Play",
		// Map: the tips of the teaching steps, hidden until their step comes; the picked girl's portrait; the places, each a button that
		// zooms the map (its root holds the UI camera) toward it and opens its scene; the store and the way back to the cover page.
		"Map/Canvas/FirstTip active=false",
		"Map/Canvas/SecondTip active=false",
		"Map/Canvas/InvitationTip active=false",
		"Map/Canvas GameMapTeachTipView teachTips=Canvas/FirstTip,Canvas/SecondTip,Canvas/InvitationTip",
		"Map/Canvas/Head Image",
		"Map/Canvas/Head GameMapCharacterChooseView roleDatas=Ada,map_head_ada,Bella,map_head_bella,Kelly,map_head_kelly,Regina,map_head_regina",
		"Map Camera",
		"Map/Canvas/Home GameLoadWithAnimationView targetSceneId=Home",
		"Map/Canvas/Dress GameLoadWithAnimationView targetSceneId=Dress",
		"Map/Canvas/MakeUp GameLoadWithAnimationView targetSceneId=MakeUp",
		"Map/Canvas/Spa GameLoadWithAnimationView targetSceneId=Spa",
		"Map/Canvas/Nail GameLoadWithAnimationView targetSceneId=Nail",
		"Map/Canvas/Party GameLoadWithAnimationView targetSceneId=Party",
		"Map/Canvas/Photo GameLoadWithAnimationView targetSceneId=PhotoStudio",
		"Map/Canvas/CoverShoot GameLoadWithAnimationView targetSceneId=CoverShoot",
		"Map/Canvas/PillowFight GameLoadWithAnimationView targetSceneId=Pillow_Fight",
		"Map/Canvas/Store GameLoadLevelButtonView targetSceneId=Store",
		"Map/Canvas/HomeButton TallenorNameButtonView selfButtonName=HomeButton",
		// Spa: the tabs' view and their grid; the tool plate, which shows the open tab's tools, each tool with the view that its
		// category's code names (the cleanser, the pimple and its swab are held on the face as the steam is; the mask nozzle's spray
		// is a shower head, and its run uses up the two masks; the spray points the way the main camera looks and paints its own
		// colour). The UI camera (one unit a screen pixel); the main camera under a holder that turns the place the scene manager
		// gives it into two units before the face (at the girl's origin), and the particle camera seeing from its place.
		"Spa/UICamera Camera tag=UICamera orthographic=true orthographicSize=384",
		"Spa/Cameras Transform localPosition=0.047,-1.2717,1.2494",
		"\"Spa/Cameras/Main Camera\" Camera tag=MainCamera",
		"\"Spa/Cameras/Main Camera/Particles\" Camera tag=Camera_Particel",
		"UIPrefabs/Spa_Category_* GameSpaCategoryView",
		"\"Spa/Canvas/Gride - BigCategory\" GridLayoutGroup",
		"Spa/Canvas/Plate GameSpaPlateView",
		"Spa/Canvas/Plate/Spa_Cleanser GameSpaDragItemView targetCategoryType=Spa_Cleanser",
		"Spa/Canvas/Plate/MaskA GameSpaDropItemView targetCategoryType=Spa_Mask",
		"Spa/Canvas/Plate/MaskB GameSpaDropItemView targetCategoryType=Spa_Mask",
		"Spa/Canvas/Plate/Nozzle/targetParticleEffect TallenorMakeupShowerhead",
		"Spa/Canvas/Plate/Nozzle/targetParticleEffect Transform localEulerAngles=5,180,0",
		"Spa/Canvas/Plate/Nozzle/targetParticleEffect GameSpaNozzleView targetCategoryType=Spa_Mask paintTexture=0,0,255,255",
		"Spa/Canvas/Plate/Nozzle GameSpaDragItemView targetCategoryType=Spa_Mask",
		"Spa/Canvas/Plate/Spa_Pimple GameSpaDragItemView targetCategoryType=Spa_Pimple",
		"Spa/Canvas/Plate/Spa_PimpleSwab GameSpaDragItemView targetCategoryType=Spa_PimpleSwab",
		"Spa/Canvas/Plate/StripA/Strip GameSpaDropPaintItemView targetCategoryType=Spa_Nosestrip",
		"Spa/Canvas/Plate/StripB/Strip GameSpaDropPaintItemView targetCategoryType=Spa_Nosestrip",
		"Spa/Canvas/Plate/Spa_Steam GameSpaDragItemView targetCategoryType=Spa_Steam",
		"Spa/Canvas/Plate/Spa_Perfume GameSpaDragItemView targetCategoryType=Spa_Perfume",
		"Spa/Canvas/NextButton TallenorNameButtonView selfButtonName=NextButton",
		// Spa: the tip of the one tool that asks for one, the nose strip.
		"Spa/Canvas/NosestripTip GameToolTipView targetCategoryType=Spa_Nosestrip",
		// The store and rate-us pop-ups, each closed by its Close button.
		"UIPrefabs/NormalStorePrefab StorePopupView",
		"UIPrefabs/NormalStorePrefab/Close Button onClick=StorePopupView.Close",
		"UIPrefabs/RateUsPrefab RateUsPopupView",
		"UIPrefabs/RateUsPrefab/Close Button onClick=RateUsPopupView.Close",
		// The scenes that can be locked: the lock mask, a full-screen image over the rest of the scene (so these lines come last),
		// and the mini store that its tap opens, whose close clears it.
		"UIPrefabs/MiniStorePrefab GameMiniStoreManager",
		"UIPrefabs/MiniStorePrefab/GoStore GameIdButtonView targetButtonId=GoStore",
		"UIPrefabs/MiniStorePrefab/Close Button onClick=GameMiniStoreManager.OnCloseBtnClicked",
		"Spa/LockMask RectTransform anchorMin=0,0 anchorMax=1,1",
		"Spa/LockMask Image",
		"Spa/LockMask GameSceneLockMaskView",
		"Party/LockMask RectTransform anchorMin=0,0 anchorMax=1,1",
		"Party/LockMask Image",
		"Party/LockMask GameSceneLockMaskView",
		"PhotoStudio/LockMask RectTransform anchorMin=0,0 anchorMax=1,1",
		"PhotoStudio/LockMask Image",
		"PhotoStudio/LockMask GameSceneLockMaskView",
		"Pillow_Fight/LockMask RectTransform anchorMin=0,0 anchorMax=1,1",
		"Pillow_Fight/LockMask Image",
		"Pillow_Fight/LockMask GameSceneLockMaskView",
		// Above the mask, the button that leaves each of these scenes for the map.
		"Spa/HomeButton TallenorNameButtonView selfButtonName=HomeButton",
		"Party/HomeButton TallenorNameButtonView selfButtonName=PartyBackToMap",
		"PhotoStudio/HomeButton TallenorNameButtonView selfButtonName=HomeButton",
		// The pillow fight, whose code is not here, has no manager to take a named button: its button loads the map itself.
		"Pillow_Fight/HomeButton GameLoadLevelButtonView targetSceneId=Map",
	};

	// The table's lines in words, split once.
	static readonly string[][] sTable = Array.ConvertAll(Content, Words);

	public static bool Run(string[] w)
	{
		switch (w[0])
		{
			case "quit":
				return false;
			case "wait":
				EngineHost.RunSeconds(Num(w[1]));
				Console.WriteLine("scene: " + EngineHost.CurrentScene);
				break;
			case "tap":
				GameObject target = IsNum(w[1]) ? null : Find(w[1]);
				if (target != null && w.Length > 2) AddComponent(target, w, 2, false);
				EngineHost.RunFrames(1);
				if (target != null) EngineHost.Tap(target);
				else EngineHost.Tap(new Vector2(Num(w[1]), Num(w[2])));
				EngineHost.RunFrames(2);
				Console.WriteLine("tapped " + (IsNum(w[1]) ? "the screen" : w[1]) + " at " + Point(Input.mousePosition));
				break;
			case "drag":
				// On an object, or on the screen where no path is given.
				int at = IsNum(w[1]) ? 1 : 2;
				int steps = w.Length > at + 4 ? Steps(w[at + 4]) : 10;
				EngineHost.Drag(at == 1 ? null : Find(w[1]), new Vector2(Num(w[at]), Num(w[at + 1])), new Vector2(Num(w[at + 2]), Num(w[at + 3])), steps);
				Console.WriteLine("dragged " + (at == 1 ? "the screen" : w[1]));
				break;
			case "pinch":
				EngineHost.Pinch(new Vector2(Num(w[1]), Num(w[2])), new Vector2(Num(w[3]), Num(w[4])), Num(w[5]), Num(w[6]), w.Length > 7 ? Steps(w[7]) : 10);
				Console.WriteLine("pinched the screen");
				break;
			case "back":
				GameContext context = (GameContext)EngineHost.FindByPath("Main").GetComponent<GameRoot>().context;
				bool handled = context.injectionBinder.GetInstance<BackButtonService>().HandleBackButton();
				EngineHost.RunFrames(2);
				Console.WriteLine("back " + (handled ? "handled" : "not handled") + ", scene: " + EngineHost.CurrentScene);
				break;
			case "show":
				StringBuilder sb = new StringBuilder();
				if (w.Length > 1) Show(Find(w[1]).transform, 0, sb);
				else foreach (GameObject root in EngineHost.Roots()) Show(root.transform, 0, sb);
				Console.Write(sb);
				break;
			default:
				Console.WriteLine("commands: tap PATH [Component field=value ...], tap X Y, drag [PATH] X1 Y1 X2 Y2 [SECONDS], pinch X1 Y1 X2 Y2 GAP1 GAP2 [SECONDS], back, wait SECONDS, show [PATH], quit");
				break;
		}
		return true;
	}

	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
	static bool IsNum(string s) { float f; return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f); }
	static int Steps(string seconds) { return Math.Max(1, (int)Math.Ceiling(Num(seconds) / EngineHost.FrameStep)); }
	static string Point(Vector3 p) { return string.Format(CultureInfo.InvariantCulture, "({0:F0}, {1:F0})", p.x, p.y); }

	static GameObject Find(string path)
	{
		GameObject go = EngineHost.FindByPath(path);
		if (go == null) throw new ArgumentException("no object at " + path);
		return go;
	}

	// A line's words; a word may be quoted to hold spaces.
	public static string[] Words(string line)
	{
		List<string> words = new List<string>();
		StringBuilder word = new StringBuilder();
		bool quoted = false, any = false;
		foreach (char ch in line)
		{
			if (ch == '"') { quoted = !quoted; any = true; }
			else if (ch == ' ' && !quoted) { if (any) words.Add(word.ToString()); word.Clear(); any = false; }
			else { word.Append(ch); any = true; }
		}
		if (any) words.Add(word.ToString());
		return words.ToArray();
	}

	// Applies the table's lines under a scene or prefab as it loads.
	static void ApplyContent(string key, GameObject content)
	{
		foreach (string[] w in sTable)
		{
			string[] p = w[0].Split('/'), k = key.Split('/');
			bool under = p.Length >= k.Length;
			for (int i = 0; i < k.Length && under; i++) under = Regex.IsMatch(k[i], "^" + Regex.Escape(p[i]).Replace("\\*", ".*") + "$");
			if (!under) continue;
			string rest = string.Join("/", p, k.Length, p.Length - k.Length);
			// A * names no object under the content: the line is for a resource whose path starts with a scene's name.
			if (rest.Contains("*")) continue;
			GameObject go = rest.Length == 0 ? content : content.transform.Find(rest).gameObject;
			if (w[1] == "active=false") go.SetActive(false);
			else AddComponent(go, w, 1, true);
		}
	}

	// The component that the scene or prefab holds at an object, with its inspector fields, set before it wakes. A tap adds it
	// only where the object lacks it; the table, as the content loads, also sets the fields of one already there (the scene's manager).
	static void AddComponent(GameObject go, string[] w, int at, bool loading)
	{
		Type type = FindType(w[at]);
		if (type == null) throw new ArgumentException("no component " + w[at]);
		foreach (Component c in go.GetComponents<Component>())
			if (type.IsInstanceOfType(c))
			{
				if (loading || c is Transform) SetFields(c, w, at + 1);
				return;
			}
		EngineHost.AddComponent(go, type, c => SetFields(c, w, at + 1));
	}

	// Public or [SerializeField] fields of a script, public settable members of an engine component (its inspector values).
	static void SetFields(Component c, string[] w, int at)
	{
		Type type = c.GetType();
		for (int i = at; i < w.Length; i++)
		{
			string[] kv = w[i].Split(new[] { '=' }, 2);
			FieldInfo f = type.GetField(kv[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			PropertyInfo p = f == null && type.Namespace != null && type.Namespace.StartsWith("UnityEngine") ? type.GetProperty(kv[0]) : null;
			if (f != null && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) f = null;
			if (f == null && (p == null || !p.CanWrite)) throw new ArgumentException("no inspector field " + kv[0] + " on " + type.Name);
			Type ft = f != null ? f.FieldType : p.PropertyType;
			if (ft == typeof(UnityEngine.Events.UnityEvent))
			{
				// onClick=Component.Method wires a handler as the inspector does: the component on the object or the nearest above it.
				string[] call = kv[1].Split('.');
				Component target = null;
				for (Transform t = c.transform; t != null && target == null; t = t.parent) target = Array.Find(t.GetComponents<Component>(), x => x.GetType().Name == call[0]);
				((UnityEngine.Events.UnityEvent)(f != null ? f.GetValue(c) : p.GetValue(c))).AddPersistentListener(target, call[1]);
				continue;
			}
			object v = Value(ft, kv[1], c.transform.root);
			if (f != null) f.SetValue(c, v);
			else p.SetValue(c, v);
		}
	}

	// A comma list fills an array, a vector or a record of the game's; an object is named by its path under the scene's or prefab's
	// root, a sprite by its name (blank, as assets that are not here are); a controller by its states (the first is where it starts;
	// "A>B" plays A once, then B).
	static object Value(Type t, string s, Transform root)
	{
		string[] parts = s.Split(',');
		if (t.IsArray)
		{
			// An array of vectors or records takes the values in turn, three (or two, or a record's fields) to each.
			Type e = t.GetElementType();
			FieldInfo[] fields = Record(e);
			int n = e == typeof(Vector3) ? 3 : e == typeof(Vector2) ? 2 : fields != null ? fields.Length : 1;
			Array a = Array.CreateInstance(e, s.Length == 0 ? 0 : parts.Length / n);
			for (int i = 0; i < a.Length; i++) a.SetValue(Value(e, string.Join(",", parts, i * n, n), root), i);
			return a;
		}
		if (t.IsEnum) return Enum.Parse(t, s);
		if (t == typeof(Vector2)) return new Vector2(Num(parts[0]), Num(parts[1]));
		if (t == typeof(Vector3)) return new Vector3(Num(parts[0]), Num(parts[1]), Num(parts[2]));
		FieldInfo[] record = Record(t);
		if (record != null)
		{
			object o = Activator.CreateInstance(t);
			for (int i = 0; i < parts.Length; i++) record[i].SetValue(o, Value(record[i].FieldType, parts[i], root));
			return o;
		}
		if (t == typeof(Sprite)) return Resources.Load(s, t);
		// A texture as its colour (red, green, blue, alpha from 0 to 255): one pixel of paint.
		if (t == typeof(Texture2D))
		{
			Texture2D tex = new Texture2D(1, 1);
			tex.SetPixels32(new[] { new Color32(byte.Parse(parts[0]), byte.Parse(parts[1]), byte.Parse(parts[2]), byte.Parse(parts[3])) });
			return tex;
		}
		// A mesh by its bounds: their centre, then their size.
		if (t == typeof(Mesh)) return new Mesh { bounds = new Bounds(new Vector3(Num(parts[0]), Num(parts[1]), Num(parts[2])), new Vector3(Num(parts[3]), Num(parts[4]), Num(parts[5]))) };
		if (t == typeof(GameObject)) return root.Find(s).gameObject;
		if (typeof(Component).IsAssignableFrom(t)) return root.Find(s).GetComponent(t);
		if (t == typeof(RuntimeAnimatorController))
		{
			RuntimeAnimatorController controller = new RuntimeAnimatorController();
			foreach (string state in parts)
			{
				string[] to = state.Split('>');
				controller.AddState(to[0], Animation.DefaultLength, false, null, to.Length > 1 ? to[1] : null);
			}
			return controller;
		}
		return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	// The public fields of a plain class of the game that an inspector shows (a record such as a portrait's role and sprite), or null.
	static FieldInfo[] Record(Type t)
	{
		return t.IsClass && t.Assembly == typeof(GameRoot).Assembly && !typeof(UnityEngine.Object).IsAssignableFrom(t) ? t.GetFields() : null;
	}

	static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();

	// A component type by its name, looked up once.
	static Type FindType(string name)
	{
		Type found;
		if (sTypes.TryGetValue(name, out found)) return found;
		foreach (Assembly a in new[] { typeof(GameRoot).Assembly, typeof(GameObject).Assembly, typeof(MegaMorph).Assembly })
			foreach (Type t in a.GetTypes())
				if (found == null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) found = t;
		return sTypes[name] = found;
	}

	static void Show(Transform t, int depth, StringBuilder sb)
	{
		sb.Append(' ', depth * 2).Append(t.gameObject.name);
		if (!t.gameObject.activeSelf) sb.Append(" (inactive)");
		// How a body of the scene is turned.
		Vector3 angles = t.localEulerAngles;
		if (angles != Vector3.zero && t.gameObject.GetComponents<Collider>().Length > 0) sb.Append(string.Format(CultureInfo.InvariantCulture, " angles=({0:F0}, {1:F0}, {2:F0})", angles.x + 0f, angles.y + 0f, angles.z + 0f));
		if (t.gameObject.GetComponents<Camera>().Length > 0) sb.Append(string.Format(CultureInfo.InvariantCulture, " position=({0:F3}, {1:F3}, {2:F3})", t.position.x, t.position.y, t.position.z));
		sb.Append(" [");
		Component[] comps = t.gameObject.GetComponents<Component>();
		for (int i = 0; i < comps.Length; i++) sb.Append(i > 0 ? ", " : "").Append(comps[i].GetType().Name);
		sb.Append(']');
		foreach (Component c in comps)
		{
			if (c is Text) sb.Append(" text=\"").Append(((Text)c).text).Append('"');
			if (c is Image && ((Image)c).overrideSprite != null) sb.Append(" sprite=").Append(((Image)c).overrideSprite.name);
			if (c is RawImage && ((RawImage)c).texture != null) sb.Append(" texture=").Append(((RawImage)c).texture.name);
			Material[] shown = c is Renderer ? ((Renderer)c).sharedMaterials : new Material[0];
			if (shown.Length > 0 && shown[0] != null)
			{
				Color col = shown[0].color;
				sb.Append(" material=").Append(shown[0].mainTexture != null ? shown[0].mainTexture.name : "none");
				sb.Append(string.Format(CultureInfo.InvariantCulture, " color=({0:F2}, {1:F2}, {2:F2}, {3:F2})", col.r, col.g, col.b, col.a));
			}
			for (int ch = 0; c is MegaMorph && ch < 16; ch++)
				if (((MegaMorph)c).GetPercent(ch) != 0f) sb.Append(" morph").Append(ch).Append('=').Append(((MegaMorph)c).GetPercent(ch));
		}
		sb.AppendLine();
		for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), depth + 1, sb);
	}
}
