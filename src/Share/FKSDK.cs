/*
 * Captures the screen, overlays the opaque pixels of default1 across the full width at the bottom,
 * and saves the result as a PNG in the temporary cache, recording the path in imageUrl.
 * StartShotScreen stores the three callbacks and starts the TryScreenShot coroutine, and it
 * refuses while a capture is already running. ShotScreenOkCallBack runs once the file is written,
 * and ShareCallBack later picks the success or failure callback from a result string. Awake sets
 * the singleton and allocates the screen-sized RGB24 texture that every capture reuses.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/*****集成分享支付*****/
namespace Share
{
    /// <summary>
    /// 支付分享
    /// </summary>
    public class FKSDK : MonoBehaviour
    {

        private static FKSDK _singleton;
        Texture2D texture;

        ShareFunction OKShareCallBack;
        ShareFunction FailShareCallBack;
        ShareFunction ShotScreenOkCallBack;
        public FKSDK()
        {

        }

        /// <summary>
        /// 单例
        /// </summary>
        public static FKSDK Instance
        {
            get
            {
                return _singleton;
            }
        }

        [SerializeField]
        Texture2D picDefault;
        [SerializeField]
        Texture2D default1;
        bool isShootingScreen;
        IEnumerator shootingScreenCoroutine;

        string imageUrl;
        void Awake()
        {
            // Sized to the screen when Awake runs. ReadPixels later fills it starting from the
            // bottom-left corner.
            texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            _singleton = this;
        }

        public void ShareCallBack(string result)
        {
            // Any result other than "Success" counts as a failure.
            if (result == "Success")
            {
                Debug.Log("分享成功");
                if (OKShareCallBack != null)
                    OKShareCallBack();
            }
            else if (FailShareCallBack != null)
            {
                Debug.Log("分享失败");
                FailShareCallBack();
            }
        }
        /// <summary>
        /// 截屏
        /// </summary>
        /// <param name="useScreenShot"></param>
        /// <returns></returns>
        Texture2D GetTexture(bool useScreenShot)
        {
            Debug.Log("截屏1");
            if (useScreenShot)
            {
                Debug.Log("截屏2");
                try
                {
                    Debug.Log("截屏3");
                    texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
                    return texture;
                }
                catch
                {
                    Debug.Log("截屏4");
                    return picDefault;
                }
            }
            else
            {
                Debug.Log("截屏5");
                return picDefault;
            }
        }

        /// <summary>
        /// 开始截屏PNG
        /// </summary>
        /// <param name="OKCallback"></param>
        /// <param name="FailCallBack"></param>
        /// <param name="shotScreenOkCallBack"></param>
        /// <param name="useScreenShot"></param>
        /// <returns></returns>
        public bool StartShotScreen(ShareFunction OKCallback, ShareFunction FailCallBack, ShareFunction shotScreenOkCallBack, bool useScreenShot)
        {
            Debug.LogWarning("开始截屏协程");
            // Returns false without replacing the callbacks while a capture runs. The flag is
            // cleared in the finally block of TryScreenShot.
            if (isShootingScreen)
            {
                return false;
            }
            isShootingScreen = true;
            if (shootingScreenCoroutine != null)
                StopCoroutine(shootingScreenCoroutine);
            shootingScreenCoroutine = TryScreenShot(useScreenShot);
            OKShareCallBack = OKCallback;
            FailShareCallBack = FailCallBack;
            ShotScreenOkCallBack = shotScreenOkCallBack;
            StartCoroutine(shootingScreenCoroutine);
            return true;
        }

        public IEnumerator TryScreenShot(bool useScreenShot)
        {
            string ssname = "lastss.png";

            string sspath = Path.Combine(Application.temporaryCachePath, ssname);

            try
            {
                // Removes the previous capture before writing a new one to the same path.
                if (File.Exists(sspath))
                {
                    File.Delete(sspath);
                    Debug.Log(ssname + " deleted first!");
                }

                // Waits until rendering has finished, so ReadPixels sees the completed frame.
                yield return new WaitForEndOfFrame();
                Debug.Log("开始截屏");

                Texture2D texture1 = GetTexture(useScreenShot);

                Debug.Log("截屏结束");


                int wid = Screen.width;
                // The overlay keeps default1's aspect at full screen width, so a 500×200 image on
                // a 1080-wide screen covers 432 rows.
                int hgt = (int)(default1.height * (Screen.width * 1f / default1.width));
                for (int i = 0; i < wid; i++)
                {
                    for (int j = 0; j < hgt; j++)
                    {
                        // Samples default1 by rounding to the nearest pixel. Only fully opaque
                        // overlay pixels replace the capture, so partly transparent ones leave the
                        // screenshot showing through.
                        Color color = default1.GetPixel(Mathf.RoundToInt(i * 1f / wid * default1.width), Mathf.RoundToInt(j * 1f / hgt * default1.height));
                        if (color.a >= 1)
                        {
                            texture1.SetPixel(i, j, color);
                        }
                    }
                }

                // Yields one frame between the pixel loop, Apply and PNG encoding.
                yield return 0;
                texture1.Apply();
                yield return 0;
                byte[] bytes = texture1.EncodeToPNG();

                File.WriteAllBytes(sspath, bytes);
                imageUrl = sspath;
                Debug.Log("Screenshot saved: " + sspath);

                if (ShotScreenOkCallBack != null)
                {
                    ShotScreenOkCallBack();
                }
                yield return 0;
            }
            finally
            {
                // Cleared also when the capture fails, so a failed capture does not keep
                // StartShotScreen refusing from then on.
                isShootingScreen = false;
            }
        }
        public void OnIosShareImage()
        {
            // Captures only when no path is known yet. CaptureScreenshot writes its file after
            // this returns, so the file may not exist at the moment imageUrl is set.
            if (String.IsNullOrEmpty(imageUrl))
            {
                // On a phone the capture takes the file name as relative to persistentDataPath.
                ScreenCapture.CaptureScreenshot("Screenshot.png");
                imageUrl = Application.persistentDataPath + "/Screenshot.png";
                Debug.Log("*****截屏");
            }
        }

        /// <summary>
        /// 好评功能
        /// </summary>
        /// <param name="appId">应用程序地址/介绍/ ID</param>

        public void OpenComments(string appId)
        {
            // Opens a review URL built from appId. A null appId does nothing, while an empty
            // string still opens the URL.
            if (appId != null)
            {
                Application.OpenURL("itms-apps://itunes.apple.com/app/id" + appId + "?action=write-review");
            }
        }

    }
}
