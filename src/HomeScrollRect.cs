 /*
  * Scroll view that reports whether a drag is under way, and the flag stays true for 0.3 seconds
  * after the drag ends.
  */
 using UnityEngine.EventSystems;
 using UnityEngine.UI;

 public class HomeScrollRect : ScrollRect
 {
     public bool m_bIsDrag;
     
     public override void OnBeginDrag(PointerEventData eventData)
     {
         base.OnBeginDrag(eventData);

         m_bIsDrag = true;
     }
     
     public override void OnEndDrag(PointerEventData eventData)
     {
         base.OnEndDrag(eventData);
         base.Invoke("SetDragFlaseDelay", 0.3f);
     }

     private void SetDragFlaseDelay()
     {
         m_bIsDrag = false;
     }
 }
