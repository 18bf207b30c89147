/*
 * Reads jump input every frame and horizontal input every physics step, then passes both to
 * PlatformerCharacter2D.Move.
 */
using UnityEngine;

namespace UnityStandardAssets.Copy._2D
{
    [RequireComponent(typeof (PlatformerCharacter2D))]
    public class Platformer2DUserControl : MonoBehaviour
    {
        private PlatformerCharacter2D m_Character;
        /// <summary>
        /// Set in Update and cleared in FixedUpdate, so a press seen in any frame is kept until the
        /// next physics step, even when several frames pass between steps.
        /// </summary>
        private bool m_Jump;


        private void Awake()
        {
            m_Character = GetComponent<PlatformerCharacter2D>();
        }


        private void Update()
        {
            if (!m_Jump)
            {
                // 每一帧，可以重新输入跳转键
                m_Jump = CnControls.CnInputManager.GetAxis(咱.剻) > 0f;
            }
        }


        private void FixedUpdate()
        {
            //读取输入值
            float h = CnControls.CnInputManager.GetAxis(咱.剼);
            //将输入传递给角色脚本
            m_Character.Move(h, m_Jump);
            //重置跳转值
            m_Jump = false;
        }
    }
}
