/*
 * Moves a 2D character through a Rigidbody2D. FixedUpdate checks for ground with an overlap circle
 * at a child named GroundCheck. Move, called by the input script, sets horizontal velocity,
 * mirrors the object by its scale and adds jump force. Move relies on m_Grounded from the latest
 * FixedUpdate, and the Animator needs Ground and Speed parameters.
 */
using UnityEngine;

namespace UnityStandardAssets.Copy._2D
{
    public class PlatformerCharacter2D : MonoBehaviour
    {
        /// <summary>
        /// Move multiplies input by this, so input 0.5 with the default 10 gives a horizontal
        /// velocity of 5.
        /// </summary>
        [SerializeField] private float m_MaxSpeed = 10f;                     //最大速度
        /// <summary>
        /// Added upward in a single AddForce call per jump.
        /// </summary>
        [SerializeField] private float m_JumpForce = 400f;                   //跳跃力量
        [SerializeField] private bool m_AirControl;                         //角色是否可以在空中移动
        [SerializeField] private LayerMask m_WhatIsGround;                  //指示哪些对象是地面的蒙版
        
        private Transform m_GroundCheck;                       //接地对象位置
        private const float k_GroundedRadius = .2f;     // 接地检测圆的半径
        private bool m_Grounded;                        //角色是否在地面
        private Animator m_Anim;                          //角色动画管理
        private Rigidbody2D m_Rigidbody2D;                         //角色刚体参数
        private bool m_FacingRight = true;                        //角色朝向


        private void Awake()
        {
            // 获取地面检测点
            m_GroundCheck = transform.Find("GroundCheck");
            // 获取角色动画
            m_Anim = GetComponent<Animator>();
            // 获取刚体
            m_Rigidbody2D = GetComponent<Rigidbody2D>();
        }


        private void FixedUpdate()
        {
            // 假设角色不在地面:
            m_Grounded = false;
            // 因为我们使用的“重叠圈”会忽略我们自己的碰撞体
            // 角色是否在地面 我们必须检查所有重叠的碰撞体，看看有没有不是我们的
            Collider2D[] colliders = Physics2D.OverlapCircleAll(m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
            // One collider on the ground layers that belongs to another object is enough to count
            // as grounded.
            for (int i = 0; i < colliders.Length; i++)
                if (colliders[i].gameObject != gameObject)
                    m_Grounded = true;

            // 将接地状态传给动画
            m_Anim.SetBool("Ground", m_Grounded);
        }


        /// <summary>
        /// move is expected in -1..1; only its sign changes facing, and 0 keeps the current facing.
        /// </summary>
        public void Move(float move, bool jump)
        {
            // 只有角色在地面或空中控制启用时才移动
            if (m_Grounded || m_AirControl)
            {
                // 设置动画速度参数
                m_Anim.SetFloat("Speed", Mathf.Abs(move));

                // 移动角色
                m_Rigidbody2D.velocity = new Vector2(move*m_MaxSpeed, m_Rigidbody2D.velocity.y);

                // 根据移动方向翻转角色
                if (move > 0 && !m_FacingRight)
                {
                    //右转
                    Flip();
                }
                else if (move < 0 && m_FacingRight)
                {
                    //左转
                    Flip();
                }
            }

            // 如果角色在地面而且按下跳转键
            if (m_Grounded && jump && m_Anim.GetBool("Ground"))
            {
                // 离开地面并添加跳跃力
                m_Grounded = false;
                // Clearing both the field and the animator flag right away stops a second jump
                // before the next FixedUpdate checks the ground again.
                m_Anim.SetBool("Ground", m_Grounded);
                m_Rigidbody2D.AddForce(new Vector2(0, m_JumpForce));
            }
        }


        private void Flip()
        {
            // 转身时，顺便改变朝向标记
            m_FacingRight = !m_FacingRight;

            // 角色朝向翻转
            Vector3 theScale = transform.localScale;
            // Negating x mirrors the object and its children, including the x offset of the
            // GroundCheck point.
            theScale.x *= -1;
            transform.localScale = theScale;
        }
    }
}
