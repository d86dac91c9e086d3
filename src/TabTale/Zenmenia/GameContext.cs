/*
 * Sets up dependency injection for the whole game in one pass of mapBindings. Signals are tied to
 * commands, and every non-framework signal class in the two scanned assemblies becomes one shared
 * instance, as does each model and service. A few data classes are built anew for each injection,
 * and four controllers already placed in the scene are bound as they are. Views and commands then
 * receive all of these through their [Inject] members.
 */
using System;
using UnityEngine;
using strange.extensions.context.impl;
using strange.extensions.signal.impl;
using TabTale.Publishing;
using TabTale.Analytics;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// The game's context: binds each signal to the command that handles it, the models, services and other signals once
	/// for the whole game, and the main scene's views that others inject, found under the context view.
	/// </summary>
	public class GameContext : MVCSContext
	{
		public GameContext (MonoBehaviour pView) : base(pView)
		{
		}

		/// <summary>
		/// Run by the base context when it starts; contextView, which the last bindings use, holds
		/// the view given to the constructor.
		/// </summary>
		protected override void mapBindings ()
		{
			// Each dispatch of a bound signal runs a new instance of its command;
			// PhotoAlbumSaveImageCommand, for one, gets imagePath by injection and passes it to
			// the gallery plug-in.
			commandBinder.Bind<GameLoadLevelSignal> ().To<GameLoadLevelButtonCommand> ();
			commandBinder.Bind<CreateUICategorySignal> ().To<CreateUICategoryCommand> ();
			commandBinder.Bind<CreateUICategoryItemsSignal> ().To<CreateUICategoryItemsCommand> ();
			commandBinder.Bind<CreateNailUICategoryItemsSignal> ().To<CreateNailUICategoryItemsCommand> ();
			commandBinder.Bind<RequestAssetIconSignal> ().To<RequestAssetIconCommand> ();
			commandBinder.Bind<RequestAssetMaterialSignal> ().To<RequestAssetMaterialCommand> ();
			commandBinder.Bind<RequestClothAssetBundleSignal> ().To<RequestAssetBundleCommand> ();
			commandBinder.Bind<RequestPickImageByAlbumSignal> ().To<RequestPickImageByAlbumCommand> ();
			commandBinder.Bind<PhotoAlbumSaveImageSignal> ().To<PhotoAlbumSaveImageCommand> ();
			commandBinder.Bind<GameMegaMorphSignal> ().To<GameMegaMorphCommand> ();
			commandBinder.Bind<GameDesignSkinColorByColorSignal> ().To<GameDesignSkinColorByColorCommand> ();
			commandBinder.Bind<GameShowMiniStoreSignal> ().To<GameShowMiniStoreCommand> ();
			commandBinder.Bind<GameShowNormalStoreSignal> ().To<GameShowNormalStoreCommand> ();
			commandBinder.Bind<GameShowRateUsSignal> ().To<GameShowRateUsCommand> ();
			commandBinder.Bind<GameUITouchDownAnimationSignal> ().To<GameUITouchDownAnimationCommand> ();
			commandBinder.Bind<GameUITouchUpAnimationSignal> ().To<GameUITouchUpAnimationCommand> ();
			commandBinder.Bind<RequestRestoreSignal> ().To<RestorePurchasesCommand> ();
			commandBinder.Bind<RequestRewardedAdsSignal> ().To<ShowRewardedAdCommand> ();
			commandBinder.Bind<GameMakeupSetupSignal> ().To<GameMakeupSetupCommand> ();
			commandBinder.Bind<GameSpaSetupSignal> ().To<GameSpaSetupCommand> ();
			commandBinder.Bind<SpaCleanMainPaintSignal> ().To<SpaCleanMainPaintCommand> ();
			commandBinder.Bind<GameRoleSignal> ().To<GameRoleCommand> ();
			commandBinder.Bind<GameDesignFaceliftSignal> ().To<GameDesignFaceliftCommand> ();
			commandBinder.Bind<GameDesignSkinColorByTextureSignal> ().To<GameDesignSkinColorByTextureCommand> ();
			commandBinder.Bind<RequestDressCodesSignal> ().To<RequestDressCodesCommand> ();
			commandBinder.Bind<RequestGeneralLocalNotificationSignal> ().To<RequestGeneralLocalNotificationCommand> ();

			// Every other signal of the game and of the framework is one instance for the whole game.
			foreach (Type tAssemblyType in new Type[] { typeof(GameContext), typeof(PurchasedItemSignal) }) {
				foreach (Type tType in tAssemblyType.Assembly.GetTypes ()) {
					// Keeps concrete, non-generic BaseSignal subclasses outside the framework's
					// own namespaces: TShowSendScoreSignal, in the global namespace, passes, while
					// the framework's Signal and Signal<T> are left out.
					if (typeof(BaseSignal).IsAssignableFrom (tType) && !tType.IsAbstract && !tType.IsGenericTypeDefinition
						&& (tType.Namespace == null || tType.Namespace.StartsWith ("strange") == false)) {
						// As singletons, a listener added in one view hears dispatches from any
						// other, as GameAnimtorController's listener on RequestPlayAnimSignal
						// does.
						injectionBinder.Bind (tType).ToSingleton ();
					}
				}
			}

			// Models are shared: every member injecting GameData or another of these gets the same
			// object, so state written by one member is seen by every other.
			injectionBinder.Bind<GameData> ().ToSingleton ();
			injectionBinder.Bind<GameRecordStateModel> ().ToSingleton ();
			injectionBinder.Bind<DressCodesStateModel> ().ToSingleton ();
			injectionBinder.Bind<RewardConfigModel> ().ToSingleton ();
			injectionBinder.Bind<ItemConfigModel> ().ToSingleton ();
			injectionBinder.Bind<InventoryStateModel> ().ToSingleton ();
			injectionBinder.Bind<RewardItemConfigModel> ().ToSingleton ();
			injectionBinder.Bind<SoundManager> ().ToSingleton ();
			injectionBinder.Bind<NetworkCheck> ().ToSingleton ();
			injectionBinder.Bind<BackButtonService> ().ToSingleton ();
			// GetInstance builds the BackButtonService singleton right here, so this line must
			// follow the one above; both keys then give that one object.
			injectionBinder.Bind<IBackButtonService> ().ToValue (injectionBinder.GetInstance<BackButtonService> ());
			// Members inject the interface and all receive one shared object of the bound class.
			injectionBinder.Bind<IBillingService> ().To<BillingServiceStandIn> ().ToSingleton ();
			injectionBinder.Bind<ILocationManager> ().To<LocationManagerStandIn> ().ToSingleton ();
			injectionBinder.Bind<IRewardedAds> ().To<RewardedAdsStandIn> ().ToSingleton ();
			injectionBinder.Bind<IAnalyticsService> ().To<AnalyticsServiceStandIn> ().ToSingleton ();
			injectionBinder.Bind<IModalityManager> ().To<ModalityManager> ().ToSingleton ();
			injectionBinder.Bind<IRateUsService> ().To<RateUsService> ().ToSingleton ();
			injectionBinder.Bind<ILocalNotificationServices> ().To<NullNotifications> ().ToSingleton ();
			// A fresh paint kit, step data, asset data and category data for each member that injects one.
			injectionBinder.Bind<TallenorMakeupPaintKit> ().To<TallenorMakeupPaintKit> ();
			injectionBinder.Bind<TallenorAssetData> ().To<TallenorAssetData> ();
			injectionBinder.Bind<TallenorUICategoryData> ().To<TallenorUICategoryData> ();
			injectionBinder.Bind<MakeupStepData> ().To<MakeupStepData> ();

			// Transform.Find matches only direct children by exact name, so each controller must
			// sit right under the context view with these names; a missing one makes GetComponent
			// throw on null.
			Transform tRoot = ((MonoBehaviour)contextView).transform;
			// ToValue binds the component already in the scene, so injections receive that object
			// and the binder builds none.
			injectionBinder.Bind<GameMainController> ().ToValue (tRoot.Find ("GameMainController").GetComponent<GameMainController> ());
			injectionBinder.Bind<GamePlayerDressController> ().ToValue (tRoot.Find ("GamePlayerDressController").GetComponent<GamePlayerDressController> ());
			injectionBinder.Bind<GamePluginManager> ().ToValue (tRoot.Find ("GamePluginManager").GetComponent<GamePluginManager> ());
			injectionBinder.Bind<GameMakeupController> ().ToValue (tRoot.Find ("GameMakeupController").GetComponent<GameMakeupController> ());
		}
	}
}
