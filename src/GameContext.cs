/*
 * Sets up the strange injection context that GameRoot starts. mapBindings fills it in three
 * passes: first framework models, services and signal-to-command pairs, then config loading and
 * game bindings, then a shared instance for each signal class still unbound. The order matters
 * because the last pass skips anything already bound. postBindings runs after that: it creates the
 * billing events, dispatches InitDoneSignal, links category creation to selection and attaches the
 * root view components to the context's GameObject.
 */
using System;
using System.IO;
using Platform;
using strange.extensions.context.impl;
using strange.extensions.signal.impl;
using TabTale.Analytics;
using TabTale.Publishing;
using TabTale.Zenmenia;
using UnityEngine;

namespace TabTale
{
	public class GameContext : MVCSContext
	{
		/// <summary>
		/// GameRoot passes itself, so its GameObject is the context view that addRootView adds
		/// components to.
		/// </summary>
		public GameContext(MonoBehaviour view) : base(view)
		{
		}

		protected override void mapBindings()
		{
			mapFrameworkBindings();
			mapGameBindings();
			mapRemainingSignals();
		}

		protected override void postBindings()
		{
			// Resolving the singleton here creates it now instead of at its first injection.
			injectionBinder.GetInstance<BillingServiceEvents>();
			// Runs InitDoneCommand, bound in mapFrameworkBindings, once every binding exists.
			injectionBinder.GetInstance<InitDoneSignal>().Dispatch();
			// Passes each CreateUICategoryItemsSignal dispatch on to UICategoryButtonSelectSignal
			// with the same payload.
			injectionBinder.GetInstance<CreateUICategoryItemsSignal>().AddListener(injectionBinder.GetInstance<UICategoryButtonSelectSignal>().Dispatch);
			addRootView<BackButtonService>();
			addRootView<GameGestureView>();
			addRootView<GamePopupView>();
			addRootView<GameMainController>();
			addRootView<GamePluginManager>();
			addRootView<GamePlayerDressController>();
			addRootView<GameMakeupController>();
		}

		void addRootView<T>() where T : Component
		{
			// Binding the added component as a value makes every injection of T receive this same
			// component, for example the one BackButtonService on the root object.
			injectionBinder.Bind<T>().ToValue(contextView.AddComponent<T>());
		}

		void mapFrameworkBindings()
		{
			// Models and services shared across the app, with one instance each.
			injectionBinder.Bind<IAPConfigModel>().ToSingleton();
			injectionBinder.Bind<ItemConfigModel>().ToSingleton();
			injectionBinder.Bind<InventoryStateModel>().ToSingleton();
			injectionBinder.Bind<CurrencyStateModel>().ToSingleton();
			injectionBinder.Bind<SettingsStateModel>().ToSingleton();
			injectionBinder.Bind<SocialStateModel>().ToSingleton();
			injectionBinder.Bind<IModalityManager>().To<ModalityManager>().ToSingleton();
			injectionBinder.Bind<IRoutineRunner>().To<RoutineRunner>().ToSingleton();
			injectionBinder.Bind<BillingServiceEvents>().ToSingleton();

			injectionBinder.Bind<IBillingService>().To<PlatformBilling>().ToSingleton();
			injectionBinder.Bind<ISocialService>().To<PlatformSocial>().ToSingleton();
			injectionBinder.Bind<IBannerAds>().To<PlatformBannerAds>().ToSingleton();
			injectionBinder.Bind<IAppsFlyer>().To<PlatformAppsFlyer>().ToSingleton();

			// One PlatformAnalytics object is both the injected IAnalyticsService and a provider
			// registered on AnalyticsService, so both routes reach the same sink.
			var analyticsSink = new PlatformAnalytics();
			injectionBinder.Bind<IAnalyticsService>().ToValue(analyticsSink);
			var analytics = new AnalyticsService();
			analytics.RegisterProvider(analyticsSink);
			// Because analytics is made with new, its injected members are filled here before it
			// is bound.
			injectionBinder.Bind<AnalyticsService>().ToValue(injectionBinder.Inject(analytics));

			commandBinder.Bind<RequestBuyInAppItemSignal>().To<BuyInAppItemCommand>();
			// A single purchase dispatch runs all three commands.
			commandBinder.Bind<PurchasedItemSignal>().To<PurchaseIAPItemCommand>().To<PurchaseNoAdsCommand>().To<IAPPurchasedAnalyticsCommand>();
			commandBinder.Bind<RequestRestoreSignal>().To<RequestRestoreCommand>();
			commandBinder.Bind<PurchasesRestoredSignal>().To<PurchasesRestoredCommand>();
			commandBinder.Bind<CurrencyIncreasingSignal>().To<CurrencyIncreasingCommand>();
			commandBinder.Bind<CurrencyDecreasingSignal>().To<CurrencyDecreasingCommand>();
			commandBinder.Bind<VibrationSignal>().To<VibrationCommand>();
			commandBinder.Bind<ShowAchievementsSignal>().To<ShowAchievementsCommand>();
			commandBinder.Bind<ShowLeaderboardSignal>().To<ShowLeaderboardButtonCommand>();
			commandBinder.Bind<InitDoneSignal>().To<InitDoneCommand>();
			commandBinder.Bind<ApplicationPauseSignal>().To<OnApplicationPauseCommand>();
			commandBinder.Bind<SocialServiceAuthenticateSignal>().To<OnSocialNetworkInitCommand>();
			commandBinder.Bind<SocialNetworkUserEmailReadySignal>().To<SocialNetworkUserEmailReadyCommand>();
		}

		/// <summary>
		/// The game's models, views and signal-to-command bindings.
		/// </summary>
		void mapGameBindings()
		{
			// The config files are read from StreamingAssets/Config.
			string config = Path.Combine(Application.streamingAssetsPath, "Config");
			// These two models were bound as singletons in mapFrameworkBindings, which must run
			// first. A missing or malformed file throws here, out of mapBindings.
			injectionBinder.GetInstance<ItemConfigModel>().Load(Path.Combine(config, "items.json"));
			injectionBinder.GetInstance<IAPConfigModel>().Load(Path.Combine(config, "iaps.json"));

			injectionBinder.Bind<GameData>().ToSingleton();
			injectionBinder.Bind<GameRecordStateModel>().ToSingleton();
			injectionBinder.Bind<SoundManager>().ToSingleton();
			injectionBinder.Bind<NetworkCheck>().ToSingleton();
			injectionBinder.Bind<StoreManager>().ToSingleton();
			injectionBinder.Bind<ModelSyncService>().ToSingleton();
			// These are bound without ToSingleton, so each injection gets a new instance.
			injectionBinder.Bind<CocoMakeupPaintKit>();
			injectionBinder.Bind<MakeupStepData>();
			injectionBinder.Bind<CocoUICategoryData>();

			commandBinder.Bind<CreateUICategorySignal>().To<CreateUICategoryCommand>();
			commandBinder.Bind<UICategoryButtonSelectByNameSignal>().To<UICategorySelectByNameCommand>();
			commandBinder.Bind<GameSpaSetupSignal>().To<GameSpaSetupCommand>();
			commandBinder.Bind<GameDesignFaceliftSignal>().To<GameDesignFaceliftCommand>();
			commandBinder.Bind<GameDesignSkinColorByTextureSignal>().To<GameDesignSkinColorCommand>();
			commandBinder.Bind<RequestDressCodesSignal>().To<RequestDressCodesCommand>();
		}

		/// <summary>
		/// Every signal class not bound above becomes one shared instance.
		/// </summary>
		void mapRemainingSignals()
		{
			// Only types in this assembly are scanned.
			foreach (Type type in typeof(GameContext).Assembly.GetTypes())
			{
				// Abstract and open generic types cannot be created, and a type that already has a
				// binding keeps it.
				if (typeof(BaseSignal).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters && injectionBinder.GetBinding(type) == null)
				{
					injectionBinder.Bind(type).ToSingleton();
				}
			}
		}
	}
}
