using UnityEngine;


public class UpperLabel : MonoBehaviour
{

    public UILabel m_label;
    public bool bEveryFrame;

    // Use this for initialization
    void Start()
    {
        SetUpper();
    }

    // Update is called once per frame
    void Update()
    {
        if (bEveryFrame)
        {
            SetUpper();
        }
    }

    void SetUpper()
    {
        if (m_label != null)
        {
            // With bEveryFrame set, text assigned later is upper-cased again on the next frame.
            m_label.text = m_label.text.ToUpper();
        }
    }
}
