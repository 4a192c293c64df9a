/*
 * Replaces the left mouse button's input with a scripted click, so UI can be pressed at a chosen
 * screen position without a real mouse. MockClickOn stores the position and arms a press. The next
 * GetMousePointerEventData call reports a left press there, the call after that reports its
 * release, and later calls fall back to the real mouse handling. Right and middle pointers reuse
 * the left pointer's position and raycast but keep their real button states.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MockableInputHandler : StandaloneInputModule
{
    private Vector2 m_cursorPos;
    private bool m_clickDown;
    private bool m_clickUp;
    private readonly MouseState m_MouseState = new MouseState();

    public void UpdateCursorPosition(Vector2 a_pos)
    {
        m_cursorPos = a_pos;
    }

    /// <summary>
    /// Hides the base lookup with one that returns true only when it had to create the entry. A
    /// found entry returns false, and a missing entry with create false leaves data null.
    /// </summary>
    protected new bool GetPointerData(int id, out PointerEventData data, bool create)
    {
        if (!m_PointerData.TryGetValue(id, out data) && create)
        {
            data = new PointerEventData(eventSystem)
            {
                pointerId = id
            };
            m_PointerData.Add(id, data);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Copies position, movement, scroll and hit, so all three pointers report the same place.
    /// Button and click fields are not copied.
    /// </summary>
    private void CopyFromTo(PointerEventData from, PointerEventData to)
    {
        to.position = from.position;
        to.delta = from.delta;
        to.scrollDelta = from.scrollDelta;
        to.pointerCurrentRaycast = from.pointerCurrentRaycast;
    }

    protected override MouseState GetMousePointerEventData(int index)
    {
        // With nothing armed, real mouse input is used unchanged.
        if (!m_clickDown && !m_clickUp)
        {
            return base.GetMousePointerEventData(index);
        }

        // A pending press is followed by its release on the next call
        m_clickUp = m_clickDown;
        m_clickDown = false;

        PointerEventData leftData;
        // The left pointer record persists across calls in m_PointerData, and Reset clears its
        // per-frame state before it is refilled.
        bool created = GetPointerData(kMouseLeftId, out leftData, true);
        leftData.Reset();
        // A fresh record starts at the cursor, so its first delta is zero instead of a jump from
        // its default position.
        if (created)
        {
            leftData.position = m_cursorPos;
        }

        Vector2 cursor = m_cursorPos;
        // Delta is the move since the previous scripted frame: from (100,50) to (130,50) gives
        // (30,0).
        leftData.delta = cursor - leftData.position;
        leftData.position = cursor;
        leftData.scrollDelta = Input.mouseScrollDelta;
        leftData.button = PointerEventData.InputButton.Left;

        if (m_clickUp)
        {
            leftData.clickCount = 0;
            leftData.clickTime = 0.5f;
            leftData.eligibleForClick = true;
        }
        leftData.clickCount = 1;

        // The hit is found from the scripted position, so the press lands on whatever UI is under
        // it. The shared cache is then cleared for the next caller.
        eventSystem.RaycastAll(leftData, m_RaycastResultCache);
        leftData.pointerCurrentRaycast = FindFirstRaycast(m_RaycastResultCache);
        m_RaycastResultCache.Clear();

        PointerEventData rightData;
        GetPointerData(kMouseRightId, out rightData, true);
        CopyFromTo(leftData, rightData);
        rightData.button = PointerEventData.InputButton.Right;

        PointerEventData middleData;
        GetPointerData(kMouseMiddleId, out middleData, true);
        CopyFromTo(leftData, middleData);
        middleData.button = PointerEventData.InputButton.Middle;

        // The left button is pressed on the first call and released on the next; the others still
        // come from the real mouse buttons 1 and 2.
        m_MouseState.SetButtonState(PointerEventData.InputButton.Left, m_clickUp ? PointerEventData.FramePressState.Pressed : PointerEventData.FramePressState.Released, leftData);
        m_MouseState.SetButtonState(PointerEventData.InputButton.Right, StateForMouseButton(1), rightData);
        m_MouseState.SetButtonState(PointerEventData.InputButton.Middle, StateForMouseButton(2), middleData);
        return m_MouseState;
    }

    /// <summary>
    /// Arms one press at pos, and the release follows on the call after the press is reported.
    /// </summary>
    public void MockClickOn(Vector2 pos)
    {
        m_cursorPos = pos;
        m_clickDown = true;
    }
}
