/*
 * Event-system handler interface that receives long-press callbacks with the pointer event data.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public interface IPointerLongPressHandler : IEventSystemHandler
    {
        void OnPointerLongPress(PointerEventData eventData);
    }
}
