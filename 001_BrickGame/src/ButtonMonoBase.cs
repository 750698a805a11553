/*
 * Press feedback for a button using DOTween and Unity pointer events. Pointer down tweens the
 * scale to pressScale. A click tweens the scale back to 1 and then calls the overridable OnClick.
 * Destroying the object kills its tweens.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 按钮点击行为基类：点击时按钮显示放大或缩小效果，可编辑缩放效果范围大小，可编辑过渡缩放效果时间。
///   注：脚本需要添加在按钮对象上
/// </summary>
public class ButtonMonoBase : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
{
    [Header ("按钮点击缩放范围大小")]
    public float pressScale = 0.9f;
    [Header ("按钮点击缩放范围变化时间")]
    public float duration = 0.1f;
    
    public void OnPointerDown ( PointerEventData eventData )
    {
        transform.DOScale ( new Vector3 ( pressScale, pressScale, pressScale ) , duration );
    }

    /// <summary>
    /// 内置的鼠标抬起事件，不需要重写，重写无效
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick ( PointerEventData eventData )
    {
        transform.DOScale ( new Vector3 ( 1, 1, 1 ) , duration );
        OnClick ( );
    }

    /// <summary>
    /// 按钮抬起事件行为，需要使用时 override此方法，在此方法中实现对应的按钮行为逻辑
    /// </summary>
    protected virtual void OnClick ( )
    {
    }

    private void OnDestroy ( )
    {
        // Kills the tweens targeting this transform so none keep running on a destroyed object.
        transform.DOKill ( );
    }
}
