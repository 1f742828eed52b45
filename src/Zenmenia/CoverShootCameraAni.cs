using UnityEngine;

namespace TabTale.Zenmenia
{
	// On the cover-shoot camera: its Animation plays over and over while allowed; a shot stops it and the camera reset
	// after each shot lets it play again.
	public class CoverShootCameraAni : GameView
	{
		bool mCanShowCameraAni = true;

		[Inject]
		public CameraResetSignal cameraResetSignal { get; set; }

		public bool CanShowCameraAni
		{
			get { return mCanShowCameraAni; }
			set
			{
				mCanShowCameraAni = value;
				Animation cameraAni = GetComponent<Animation>();
				if (!value && cameraAni != null)
					cameraAni.Stop();
			}
		}

		protected override void OnRegister()
		{
			base.OnRegister();
			cameraResetSignal.AddListener(OnCameraReset);
		}

		protected override void OnUnRegister()
		{
			cameraResetSignal.RemoveListener(OnCameraReset);
			base.OnUnRegister();
		}

		void OnCameraReset(int pShotCount)
		{
			CanShowCameraAni = true;
		}

		void Update()
		{
			Animation cameraAni = GetComponent<Animation>();
			if (mCanShowCameraAni && cameraAni != null && !cameraAni.isPlaying)
				cameraAni.Play();
		}
	}
}
