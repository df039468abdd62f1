/*
 * Copies the text of the parent object's UILabel into this object's UILabel every frame and keeps
 * this label drawn one depth below the parent, after raising the parent's depth by one at start.
 */
using UnityEngine;

public class researchChildLabel : MonoBehaviour
{

    public UILabel parentLabel;
    public UILabel ownerLabel;

    // Use this for initialization
    void Start()
    {
        ownerLabel = GetComponent<UILabel>();
        if (transform.parent != null && ownerLabel != null)
        {
            parentLabel = transform.parent.GetComponent<UILabel>();
            if (parentLabel != null)
                parentLabel.depth += 1;
            SetLabel();
        }
    }
	
    // Update is called once per frame
    void Update()
    {
        SetLabel();
    }

    void SetLabel() {
        if (parentLabel != null && ownerLabel != null)
        {
            ownerLabel.depth = parentLabel.depth - 1;
            ownerLabel.text = parentLabel.text;
        }
    }
}
