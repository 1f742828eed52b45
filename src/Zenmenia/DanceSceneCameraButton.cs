namespace TabTale.Zenmenia
{
	// Shown during the T-pose: a hit also fires the camera flash.
	public class DanceSceneCameraButton : DanceSceneButton
	{
		[Inject]
		public TShowCameraEffectSignal cameraEffectSignal { get; set; }

		protected override void Hit()
		{
			base.Hit();
			cameraEffectSignal.Dispatch();
		}
	}
}
