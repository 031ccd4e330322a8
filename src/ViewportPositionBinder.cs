/*
 * Keeps this object over another object seen through a different camera. Each frame it maps the
 * source position through _srcCam.Project toward the destination camera, sets x and y, then shifts
 * by the offset for the current tall or wide aspect.
 */
using UnityEngine;

namespace Solitaire
{
    public class ViewportPositionBinder : MonoBehaviour
    {
        [SerializeField] private Camera _srcCam;
        [SerializeField] private Transform _srcObj;
        [SerializeField] private Camera _dstCam;
        [SerializeField] private Vector2 _localOffsetForTall;
        [SerializeField] private Vector2 _localOffsetForWide;

        private void Update()
        {
            // Missing references log an error every frame and leave the position unchanged.
            if (_srcCam == null || _srcObj == null || _dstCam == null)
            {
                Debug.LogError("missing necessary component.");
                return;
            }

            var pos = _srcCam.Project(_dstCam, _srcObj.position);
            transform.SetPosXY(pos);

            if (ScreenAspectHandler.IsTall())
            {
                transform.MoveLocalPos(_localOffsetForTall);
            }
            else
            {
                transform.MoveLocalPos(_localOffsetForWide);
            }
        }

        public void Init(Camera srcCam, Transform srcObj, Camera dstCam)
        {
            _srcCam = srcCam;
            _srcObj = srcObj;
            _dstCam = dstCam;
        }

        public void SetLocalOffset(Vector2 tall, Vector2 wide)
        {
            _localOffsetForTall = tall;
            _localOffsetForWide = wide;
        }
    }
}
