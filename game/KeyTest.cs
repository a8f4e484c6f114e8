/*
 * Draws an on-screen input monitor on each GUI pass. It shows the last key code and input event
 * type seen, whether any key is held, the raw values of named axes, and the name of every
 * connected joystick.
 */
using UnityEngine;

[System.Serializable]
public class KeyTest : MonoBehaviour {
    
    private KeyCode lastKeyRegistered = KeyCode.None;
    
    private EventType lastEventType;

    public virtual void OnGUI () {
        // OnGUI also runs for layout and repaint events. Only input events are kept, so those
        // passes do not overwrite the last event type.
        if(Event.current.type == EventType.MouseDown || Event.current.type == EventType.MouseUp || Event.current.type == EventType.MouseMove || Event.current.type == EventType.MouseDrag || Event.current.type == EventType.KeyDown || Event.current.type == EventType.KeyUp || Event.current.type == EventType.ScrollWheel || Event.current.type == EventType.ContextClick) {
            lastEventType = Event.current.type;
            // Key events that carry only a character have KeyCode.None and are ignored.
            if(Event.current.type == EventType.KeyDown || Event.current.type == EventType.KeyUp) if(Event.current.keyCode != KeyCode.None) lastKeyRegistered = Event.current.keyCode;
        }
        GUI.Label(new Rect(10, 10, 1000, 30), "Last key registered: " + lastKeyRegistered);
        GUI.Label(new Rect(10, 40, 1000, 30), "Last event type: " + lastEventType);
        if(Input.anyKey) GUI.Label(new Rect(10, 70, 1000, 30), "Something pressed");
        // Each axis name must exist in the input manager, or GetAxisRaw throws. The labels sit in
        // columns 200 pixels apart with rows 30 pixels apart.
        GUI.Label(new Rect(10, 130, 1000, 30), "analog - Horizontal: " + Input.GetAxisRaw("myHorizontal"));
        GUI.Label(new Rect(10, 160, 1000, 30), "analog - Vertical: " + Input.GetAxisRaw("myVertical"));
        GUI.Label(new Rect(10, 190, 1000, 30), "analog - Mouse X: " + Input.GetAxisRaw("mouse x"));
        GUI.Label(new Rect(10, 220, 1000, 30), "analog - Mouse Y: " + Input.GetAxisRaw("mouse y"));
        GUI.Label(new Rect(210, 130, 1000, 30), "analog - joystick 1 analog 0: " + Input.GetAxisRaw("joystick 1 analog 0"));
        GUI.Label(new Rect(210, 160, 1000, 30), "analog - joystick 1 analog 1: " + Input.GetAxisRaw("joystick 1 analog 1"));
        GUI.Label(new Rect(210, 190, 1000, 30), "analog - joystick 1 analog 2: " + Input.GetAxisRaw("joystick 1 analog 2"));
        GUI.Label(new Rect(210, 220, 1000, 30), "analog - joystick 1 analog 3: " + Input.GetAxisRaw("joystick 1 analog 3"));
        GUI.Label(new Rect(410, 130, 1000, 30), "analog - joystick 1 analog 4: " + Input.GetAxisRaw("joystick 1 analog 4"));
        GUI.Label(new Rect(410, 160, 1000, 30), "analog - joystick 1 analog 5: " + Input.GetAxisRaw("joystick 1 analog 5"));
        GUI.Label(new Rect(410, 190, 1000, 30), "analog - joystick 1 analog 6: " + Input.GetAxisRaw("joystick 1 analog 6"));
        GUI.Label(new Rect(410, 220, 1000, 30), "analog - joystick 1 analog 7: " + Input.GetAxisRaw("joystick 1 analog 7"));
        // Joystick names are listed from y = 280 downward, 30 pixels apart, numbered from 1.
        for(var i = 0; i < Input.GetJoystickNames().Length; i++) GUI.Label(new Rect(10, 280 + i * 30, 1000, 30), "joystick " + (i + 1) + " name: " + Input.GetJoystickNames()[i]);
    }
}
