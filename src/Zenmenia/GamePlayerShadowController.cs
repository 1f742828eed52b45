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

        private GameObject shadowTrans;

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
            if (shadowTrans == null)
                return;

            Vector3 pos = shadowFlowTrans.position;
            shadowTrans.transform.position = pos;
            pos = shadowTrans.transform.localPosition;
            pos.y = 0;
            pos += offsetPos;
            shadowTrans.transform.localPosition = pos;
        }

        void InitCharacterEvent(CocoCharacterData pTargetData)
        {
            if (pTargetData.targetBoneTrans != transform)
                return;
            selfCharacterName = pTargetData.targetPersonName;
        }

        void InitShodow()
        {
            shadowTrans = (Instantiate(Resources.Load(shadowPrefab, typeof(GameObject))) as GameObject);

            shadowTrans.transform.SetParent(transform);
            shadowTrans.transform.localScale = scale;
            shadowFlowTrans = transform.Find("doll Spine");
        }
    }
}
