/*
 * Each frame, the object's world rotation and its offset from the parent are reset to the values
 * captured at start, so it does not turn with its parent.
 */
using UnityEngine;

public class UIDirectionControl : MonoBehaviour
{
    public bool m_UseRelativePosition = true;
    public bool m_UseRelativeRotation = true;
    private Vector3 m_RelativePosition;       
    private Quaternion m_RelativeRotation;   



    private void Start()
    {
	    m_RelativePosition = transform.localPosition;
        m_RelativeRotation = transform.localRotation;
    }


    private void Update()
    {
        if (m_UseRelativeRotation)
            transform.rotation = m_RelativeRotation;

	    // The starting local position is added as a world-space offset and needs a parent.
	    if(m_UseRelativePosition)
			transform.position = transform.parent.position + m_RelativePosition;
	}
}
