/*
 * Base for recognisers that listen to TouchHelper's per-finger updates; subscribing in Start
 * creates the helper if needed, while RemoveHandlers checks hasInstance so teardown never creates
 * one.
 */
using UnityEngine;

namespace Brivetia.Inputs
{
    public abstract class GestureRecogniser : MonoBehaviour
    {
        void Start()
        {
            TouchHelper.instance.OnTouchUpdate += OnTouchUpdate;
        }

        protected abstract void OnTouchUpdate(int fingerId, GestureData data);

        public void RemoveHandlers()
        {
            if (TouchHelper.hasInstance)
            {
                TouchHelper.instance.OnTouchUpdate -= OnTouchUpdate;
            }
        }

        void OnDestroy()
        {
            RemoveHandlers();
        }
    }
}
