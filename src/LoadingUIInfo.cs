/*
 * Stores Inspector-editable settings and runtime state for one animated loading-screen element;
 * Init should run first, setting the delay deadline and, for Filled elements, seeding Value from
 * the image's current fill.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 设定Loading界面元素的类
/// 大家也可根据自己的需求，添加Loading UI元素
/// </summary>
[System.Serializable]
public class LoadingUIInfo
{
    public RectTransform UI;
    public LoadingEffectType m_Type;
    [Range(1, 100)]
    public float Speed = 10;
    public Vector3 Axis = -Vector3.forward;
    public bool PingPong;
    public AnimationCurve Curve = new AnimationCurve
    (
        new Keyframe(0, 0),
        new Keyframe(1, 1));
    public float Delay;
    [HideInInspector]
    //当前值
    public float Value;
    //数值是否向前
    [HideInInspector]
    public bool Forward = true;
    [HideInInspector]
    public float NextDelay;

    //快捷获取Image类
    private Image m_image;
    public Image Image
    {
        get
        {
            // Fetches the Image from UI on first use and caches it, so UI must be set first.
            if (null == m_image)
            {
                m_image = UI.GetComponent<Image>();
            }
            return m_image;
        }
    }

    public void Init()
    {
        NextDelay = Time.time + Delay;
        if (m_Type == LoadingEffectType.Filled)
        {
            Value = Image.fillAmount;
        }
    }
}
