/*
 * Makes a UI element draggable inside its parent rectangle. InitUI picks the element to move,
 * caches its parent and makes sure it has a CanvasGroup. AddEvent connects the begin-drag, drag
 * and end-drag event triggers to the handlers below. Begin-drag records the element's local
 * position and the pointer's point in parent space. Each drag event then moves the element by the
 * pointer's offset from that point, so it keeps where it was grabbed instead of jumping its pivot
 * to the pointer.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace SolreLor
{
    public class WDragObject : WObject
    {
        protected Vector2 m_Local_Pointer_Pos_;

        protected Vector3 m_Panel_Local_Pos_;

        protected RectTransform m_TargetObj;
        protected RectTransform m_ParentRectTrans_;

        protected RectTransform m_TargetRectTrans_;

        protected CanvasGroup canvasGroup;

        public GameObject GetGameObject()
        {
            if (gameObject != null)
            {
                return gameObject;
            }
            return null;
        }

        protected override void InitUI()
        {
            base.InitUI();

            // Subclasses may set m_TargetObj first to drag another rect, such as a parent panel;
            // otherwise this object's own transform moves.
            if (m_TargetObj == null)
            {
                m_TargetObj = transform as RectTransform;
            }

            m_ParentRectTrans_ = m_TargetObj.parent as RectTransform;
            m_TargetRectTrans_ = m_TargetObj;
            if(canvasGroup == null)
            {
                canvasGroup = m_TargetObj.gameObject.GetComponent<CanvasGroup>();
                if (canvasGroup == null)
                {
                    canvasGroup = m_TargetObj.gameObject.AddComponent<CanvasGroup>();
                }
            }
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            HotFixAbsClass.ListenerEvent(gameObject, EventTriggerType.BeginDrag, OnBeginDrag);
            HotFixAbsClass.ListenerEvent(gameObject, EventTriggerType.EndDrag, OnEndDrag);
            HotFixAbsClass.ListenerEvent(gameObject, EventTriggerType.Drag, OnDrag);
        }

        public virtual void OnBeginDrag(BaseEventData eventData)
        {
            PointerEventData data = (PointerEventData)eventData;
            //1.记录上一次的位置
            m_Panel_Local_Pos_ = this.m_TargetRectTrans_.localPosition;
            //2.记录按下的点
            RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRectTrans_, data.position, data.pressEventCamera, out m_Local_Pointer_Pos_);

            // Becoming the last sibling draws the element above its siblings while dragged.
            m_TargetObj.gameObject.transform.SetAsLastSibling();

            if (canvasGroup == null)
            {
                return;
            }

            // Turning off raycast blocking lets pointer events reach whatever lies under the
            // dragged element; OnEndDrag turns it back on.
            canvasGroup.blocksRaycasts = false;
        }

        public virtual void OnEndDrag(BaseEventData eventData)
        {
            if (canvasGroup == null)
            {
                return;
            }
            canvasGroup.blocksRaycasts = true;
        }

        public virtual void OnDrag(BaseEventData eventData)
        {
            PointerEventData data = (PointerEventData)eventData;
            //拿到当前的拖动距离

            Vector2 local_cur;
            bool b = RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRectTrans_, data.position, data.pressEventCamera, out local_cur);
            // When the screen point cannot be mapped into the parent's plane, the element stays
            // where it is for this event.
            if (b)
            {
                // E.g. start at local (100,100) with the pointer pressed at (10,20); pointer now
                // at (40,25) gives offset (30,5), so the element moves to (130,105).
                Vector3 offset = local_cur - m_Local_Pointer_Pos_;
                m_TargetObj.localPosition = m_Panel_Local_Pos_ + offset;
            }
        }

        protected virtual void OnShow()
        {

        }

        protected virtual void OnHide()
        {
            Hide();
        }
    }
}
