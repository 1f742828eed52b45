/*
 * Captures a series of cover photos, up to ClickTimeLimit shots. Each click flashes the screen
 * white, shows the selected cover background, renders the main camera and crops a centered strip.
 * The result is saved as a PNG and stored in GameData under the shot's PhotoIndex.
 * CameraResetSignal announces the next shot index. After the last shot the button hides itself and
 * opens the modal named by targetPrefabStr.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.IO;

namespace TabTale.Zenmenia
{	
	public class GameCameraPhotoButtonView : GameView, IPointerClickHandler ,IPointerDownHandler,IPointerUpHandler
	{
        [Inject]
        public SoundManager soundManager { get; set; }
        [Inject]
        public IModalityManager modalityManager { get; set; }
        [Inject]
        public GamePluginManager gamePluginManager { get; set; }
        [Inject]
        public GameData gameData { get; set; }
        [Inject]
        public ShowUISplashScreenSignal showUISplashScreenSignal { get; set; }
        [Inject]
        public HideUISplashScreenSignal hideUISplashScreenSignal { get; set; }
        [Inject]
        public CameraResetSignal cameraResetSignal { get; set; }

        /// <summary>
        /// Shot indices 0, 1 and 2 are cast directly to PhotoIndex.
        /// </summary>
        private const int ClickTimeLimit = 3;
        public GameObject mPhotoBG;
        public Sprite[] mCoverSprs;
        private int mClickTime = 0;
        /// <summary>
        /// Blocks new clicks until the running capture coroutine finishes.
        /// </summary>
        private bool isCameraing = false;
        public string targetPrefabStr;
        public bool useScale=true;
        public Vector3 scaleTo = Vector3.one * 1.1f;
        private Vector3 recordScale;

        protected override void OnRegister()
        {
            base.OnRegister();
            mClickTime = 0;
            // Resets the count and announces shot 0 each time the view registers.
            cameraResetSignal.Dispatch(mClickTime);
            // Scale at registration, restored on pointer up.
            recordScale = transform.localScale;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isCameraing) return;

            soundManager.PlaySound(CustomSoundMapping.Map.CommonScreenShot, SoundLayer.Main, false);
            StartCoroutine(CaptureScreenshot());
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if(!useScale){return;}

            transform.localScale = scaleTo;

        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if(!useScale){return;}
            transform.localScale = recordScale;

        }

        IEnumerator CaptureScreenshot()
        {
            isCameraing = true;
            // Requires a CoverShootCameraAni on the main camera. The flag is only turned off here.
            Camera.main.gameObject.GetComponent<CoverShootCameraAni>().CanShowCameraAni = false;
            showUISplashScreenSignal.Dispatch(Color.white, 0.1f);
            // Waits for the white flash before changing what is on screen.
            yield return new WaitForSeconds(0.1f);
            mPhotoBG.SetActive(true);
            // CurSelectCoverIndex must be a valid index into mCoverSprs.
            mPhotoBG.GetComponentInChildren<Image>().sprite = mCoverSprs[(int)gameData.CurSelectCoverIndex];
            Texture2D screenshot = CaptureScreen(Camera.main, Screen.width, Screen.height);
            // Pivot Vector2.zero places the sprite's origin at its bottom-left corner.
            Sprite tSpr = Sprite.Create(screenshot, new Rect(0, 0, screenshot.width, screenshot.height), Vector2.zero);
            
            byte[] bytes = screenshot.EncodeToPNG();
            // The file name ends with the shot index, so each new round overwrites the files from
            // the previous one.
            File.WriteAllBytes(gamePluginManager.ScreenshotPath("ZenmeNia_SuperModel_CoverShoot_" + mClickTime), bytes);
            Debug.Log("GameScreenshotCapture->CaptureScreenshot: save screenshot to " + gamePluginManager.ScreenshotPath("ZenmeNia_SuperModel_CoverShoot_" + mClickTime));
            PhotoIndex tPhotoIndex = (PhotoIndex)mClickTime;
            gameData.CurSelectPhotoIndex = tPhotoIndex;
            gameData.setCoverPhotoAttribute(tPhotoIndex, tSpr, gamePluginManager.ScreenshotPath("ZenmeNia_SuperModel_CoverShoot_" + mClickTime));
            mPhotoBG.SetActive(false);
            // Incremented after saving, so the index used above is the one for this shot.
            mClickTime++;
            hideUISplashScreenSignal.Dispatch(0.1f);
            yield return new WaitForSeconds(0.1f);
            yield return new WaitForSeconds(1.0f);
            // After the third shot the count returns to 0 and the modal opens; otherwise the next
            // index is announced.
            if (mClickTime >= ClickTimeLimit)
            {
                mClickTime = 0;
                gameObject.SetActive(false);
                modalityManager.Add(new AppModalHandle(targetPrefabStr), true);
            }
            else
            {
                cameraResetSignal.Dispatch(mClickTime);
            }
            isCameraing = false;
        }

        /// <summary>
        /// Renders into a full-screen render texture with a 24-bit depth buffer, then reads a
        /// centered strip 562/768 of the screen height wide. Example: at 1920x1080 the strip is
        /// 1080/768*562 = 790.3 pixels wide, the texture is 790 pixels, and reading starts at x =
        /// (1920-790.3)/2 ≈ 564.8. The camera target and active render texture are cleared before
        /// the render texture is released and destroyed.
        /// </summary>
        private Texture2D CaptureScreen(Camera pCamera, int pWidth, int pHeight)
        {
            RenderTexture tRenderTexture = new RenderTexture(pWidth, pHeight, 24);
            pCamera.targetTexture = tRenderTexture;
            pCamera.Render();
            RenderTexture.active = tRenderTexture;
            Texture2D tTexture2d = new Texture2D((int)(562 * (pHeight / 768.0f)), pHeight, TextureFormat.RGB24, false);
            tTexture2d.ReadPixels(new Rect((pWidth - 562 * (pHeight / 768.0f)) / 2, 0, 562 * (pHeight / 768.0f), pHeight), 0, 0);
            tTexture2d.Apply();
            pCamera.targetTexture = null;
            RenderTexture.active = null;
            tRenderTexture.Release();
            Destroy(tRenderTexture);
            return tTexture2d;
        }
    }
}
