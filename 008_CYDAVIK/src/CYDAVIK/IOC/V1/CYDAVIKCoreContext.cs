/*
 * Sets up the core IoC context by binding seven service interfaces globally to concrete types,
 * each as a singleton. The base class bindings are set up first. The added bindings cover asset
 * creation and resolution, web services, bundles, remote assets, messaging through Transmitter,
 * and command dispatch.
 */
using CYDAVIK.Bundles.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.IOC.V1.Assets;
using CYDAVIK.IOC.V1.WebServices;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using UnityEngine;
namespace CYDAVIK.IOC.V1
{
	public sealed class CYDAVIKCoreContext : Context
	{
		public CYDAVIKCoreContext()
		{
		}
		protected override void OnSetupBindings()
		{
			base.OnSetupBindings();
			base.Container.BindGlobal<IAssetFactory>(null).To<AssetFactory>().AsSingleton();
			base.Container.BindGlobal<IAssetResolver>(null).To<AssetResolver>().AsSingleton();
			base.Container.BindGlobal<IWebServicesProvider>(null).To<WebServicesProvider>().AsSingleton();
			base.Container.BindGlobal<IBundleResolver>(null).To<BundleResolver>().AsSingleton();
			base.Container.BindGlobal<IRemoteAssetResolver>(null).To<RemoteAssetResolver>().AsSingleton();
			base.Container.BindGlobal<ITransmitter>(null).To<Transmitter>().AsSingleton();
			base.Container.BindGlobal<ICommandDispatcher>(null).To<CommandDispatcher>().AsSingleton();
		}
	}
}
