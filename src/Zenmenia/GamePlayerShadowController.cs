/*
 * Gives a doll a flat shadow that follows its spine bone on the ground plane of this object.
 * OnRegister spawns the shadow prefab as a child and finds the "doll Spine" child to follow. Each
 * Update moves the shadow under that bone at local height zero plus offsetPos. The init signal
 * only records the character name when its bone transform is this object.
 */
using UnityEngine;

using strange.extensions.command.api;

namespace TabTale.Zenmenia
{
    public class GamePlayerShadowController : GameView
    {
        [Inject]
        public InitCharacterSignal initCharacterSignal { get; set; }

        private string selfCharacterName;

        private string shadowPrefab = "ModelPrefabs/doll_yinying";

        private GameObject shadowObj;

        public Transform shadowFlowTrans;

        public Vector3 offsetPos = Vector3.zero;

        public Vector3 scale = Vector3.one * 0.3f;

        protected override void OnRegister()
        {
            base.OnRegister();
            initCharacterSignal.AddListener(InitCharacterEvent);
            InitShodow();
        }

        protected override void OnUnRegister()
        {
            initCharacterSignal.RemoveListener(InitCharacterEvent);
            base.OnUnRegister();

        }

        void Update()
        {
            if (shadowFlowTrans == null)
                return;
            if (shadowObj == null)
                return;

            Vector3 pos = shadowFlowTrans.position;
            // The shadow is first placed at the spine's world position, then set back to local y 0
            // so it stays on the parent's ground while tracking x and z.
            shadowObj.transform.position = pos;
            pos = shadowObj.transform.localPosition;
            pos.y = 0;
            pos += offsetPos;
            shadowObj.transform.localPosition = pos;
        }

        void InitCharacterEvent(CocoCharacterData pTargetData)
        {
            // Init signals are broadcast for every doll; only the one whose bone transform is this
            // object is accepted.
            if (pTargetData.targetBoneTrans != transform)
                return;
            selfCharacterName = pTargetData.targetPersonName;
        }

        void InitShodow()
        {
            shadowObj = (Instantiate(Resources.Load(shadowPrefab, typeof(GameObject))) as GameObject);

            shadowObj.transform.SetParent(transform);
            shadowObj.transform.localScale = scale;
            // Find matches a direct child name; if there is none, Update leaves the shadow where
            // it is.
            shadowFlowTrans = transform.Find("doll Spine");
        }
    }
}
