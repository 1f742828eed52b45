// Stand-in for the rest of the engine the code reaches: 3D text, downloads and asset bundles, the handheld device, system info.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = "";
	}

	/// <summary>A download finishes at once: the asset bundle the host registered for that url, else the error "not found".</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		public AssetBundle assetBundle { get; private set; }
		public string error { get; private set; }
		public override bool keepWaiting { get { return false; } }

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			Dictionary<string, Object> assets;
			if (!AssetBundle.hosted.TryGetValue(url, out assets))
				return new WWW { error = "not found" };
			return new WWW { assetBundle = new AssetBundle(assets) };
		}

		public void Dispose() {}
	}

	/// <summary>Each download gives a new bundle over the host's assets; once unloaded it loads nothing.</summary>
	public class AssetBundle : Object
	{
		internal static readonly Dictionary<string, Dictionary<string, Object>> hosted = new Dictionary<string, Dictionary<string, Object>>();
		readonly Dictionary<string, Object> assets;
		bool unloaded;

		internal AssetBundle(Dictionary<string, Object> assets) { this.assets = assets; }

		/// <summary>The host puts an asset into the bundle at url (a prefab leaves the scene, as with Resources.Register).</summary>
		public static void Register(string url, string name, Object asset)
		{
			Resources.TakeOutOfScene(asset);
			if (!hosted.ContainsKey(url))
				hosted[url] = new Dictionary<string, Object>();
			hosted[url][name] = asset;
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			Object asset;
			return unloaded || !assets.TryGetValue(name, out asset) ? null : asset as T;
		}

		public void Unload(bool unloadAllLoadedObjects) { unloaded = true; }
	}

	public enum AndroidActivityIndicatorStyle { DontShow = -1, Small = 2 }

	/// <summary>Counts vibrations and keeps the activity indicator's state for the host to read.</summary>
	public static class Handheld
	{
		public static int vibrations;
		public static bool activityIndicatorShown;

		public static void Vibrate() { vibrations++; }
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) {}
		public static void StartActivityIndicator() { activityIndicatorShown = true; }
		public static void StopActivityIndicator() { activityIndicatorShown = false; }
	}

	public static class SystemInfo
	{
		public static string deviceModel = "PC";
	}
}
