/*
 * Runs the tray that holds the current spa tool. On ShowOrHideSpaPlateSignal it slides down 200
 * units over 0.2 s, destroys its children, waits for the end of the frame, instantiates the chosen
 * category's tool prefab from Resources and slides back up. A show request loads that category's
 * tool; a hide request loads the tool of the category after it in the prefab table. A category
 * without an entry, including None, leaves the tray hidden and empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TabTale.Zenmenia
{
    public class GameSpaToolsPlateView : GameView
    {
        /// <summary>
        /// 当前托盘所属Category类型
        /// </summary>
        private AssetCategoryType targetCategoryType;

        private Vector3 showPos = Vector3.zero;
        private Vector3 hidePos = Vector3.down * 200;
        /// <summary>
        /// Also defines the category order that GetNextCategoryType walks, in insertion order.
        /// </summary>
        private Dictionary<AssetCategoryType, string> dicSpaToolPrefabs;

        #region extension field

        [Inject]
        public ShowOrHideSpaPlateSignal showOrHidePlateSignal { get; set; }

        #endregion extension field

        protected override void OnRegister()
        {
            base.OnRegister();
            // Starts hidden until the first signal arrives.
            transform.localPosition = hidePos;
            showOrHidePlateSignal.AddListener(ShowOrHidePlateEvent);
            dicSpaToolPrefabs = new Dictionary<AssetCategoryType, string>();
            dicSpaToolPrefabs.Add(AssetCategoryType.Spa_Cleanser, "UIPrefabs/Spa_Tool_Cleanser");
            dicSpaToolPrefabs.Add(AssetCategoryType.Spa_Mask, "UIPrefabs/Spa_Tool_Mask");
            dicSpaToolPrefabs.Add(AssetCategoryType.Spa_Pimple, "UIPrefabs/Spa_Tool_Pimple");
            dicSpaToolPrefabs.Add(AssetCategoryType.Spa_Nosestrip, "UIPrefabs/Spa_Tool_Nosestrip");
            dicSpaToolPrefabs.Add(AssetCategoryType.Spa_Steam, "UIPrefabs/Spa_Tool_Steam");
            dicSpaToolPrefabs.Add(AssetCategoryType.Spa_Pouch, "UIPrefabs/Spa_Tool_Pouch");
            dicSpaToolPrefabs.Add(AssetCategoryType.Spa_Concealer, "UIPrefabs/Spa_Tool_Concealer");
            dicSpaToolPrefabs.Add(AssetCategoryType.Spa_Perfume, "UIPrefabs/Spa_Tool_Perfume");
        }

        protected override void OnUnRegister()
        {
            showOrHidePlateSignal.RemoveListener(ShowOrHidePlateEvent);
            base.OnUnRegister();
        }

        private void ShowOrHidePlateEvent(bool pShow, AssetCategoryType pCategoryType)
        {
            if (!pShow)
            {
                InitToolsByCategoryType(GetNextCategoryType(pCategoryType));
            }
            else
            {
                InitToolsByCategoryType(pCategoryType);
            }
        }

        private void InitToolsByCategoryType(AssetCategoryType pCategoryType)
        {
            LeanTween.moveLocal(gameObject, hidePos, 0.2f).setOnComplete(ShowPlateAfterHide);
            // Set right after the tween starts and read by ShowPlate only when the tween
            // completes, so a later request made before then decides which tool appears.
            targetCategoryType = pCategoryType;
        }

        private void ShowPlateAfterHide()
        {
            //查找子元素，若存在将其全部Destory掉
            if (transform.childCount > 0)
            {
                // ToArray snapshots the children so destroying them does not alter the collection
                // being iterated.
                foreach (var item in transform.GetChildren().ToArray())
                {
                    Destroy(item.gameObject);
                }
            }
            StartCoroutine(ShowPlate());
        }

        private IEnumerator ShowPlate()
        {
            yield return new WaitForEndOfFrame();
            string pPrefabName = string.Empty;
            // A missing or empty prefab name leaves the tray hidden with no tool.
            if (!dicSpaToolPrefabs.TryGetValue(targetCategoryType, out pPrefabName)) yield break;
            if (string.IsNullOrEmpty(pPrefabName)) yield break;
            GameObject tToolObj = Instantiate(Resources.Load(pPrefabName, typeof(GameObject))) as GameObject;
            // After parenting, the tool takes the tray's layer, unit scale and the tray origin.
            tToolObj.transform.SetParent(transform);
            tToolObj.layer = gameObject.layer;
            tToolObj.transform.localScale = Vector3.one;
            tToolObj.transform.localPosition = Vector3.zero;
            LeanTween.moveLocal(gameObject, showPos, 0.2f);
            yield break;
        }

        /// <summary>
        /// 得到当前Category之后的下一个Category类型
        /// </summary>
        /// <param name="pCurCategoryType"></param>
        /// <returns></returns>
        private AssetCategoryType GetNextCategoryType(AssetCategoryType pCurCategoryType)
        {
            // Relies on Keys enumerating in insertion order. Example: Spa_Pimple is at index 2, so
            // Spa_Nosestrip is returned. Spa_Perfume is at index 7, giving 8, which equals the
            // length, so None is returned. A category not in the table leaves the index at 0 and
            // returns Spa_Cleanser.
            AssetCategoryType[] mTargetArray = new AssetCategoryType[dicSpaToolPrefabs.Keys.Count];
            dicSpaToolPrefabs.Keys.CopyTo(mTargetArray, 0);
            int mNeedCheckIndex = 0;
            for (int i = 0; i < mTargetArray.Length; i++)
            {
                if (mTargetArray[i] == pCurCategoryType)
                {
                    mNeedCheckIndex = i + 1;
                    break;
                }
            }
            return mTargetArray.Length > mNeedCheckIndex ? mTargetArray[mNeedCheckIndex] : AssetCategoryType.None;
        }
    }
}
