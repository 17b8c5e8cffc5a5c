/*
 * Marks this component's GameObject to survive scene loads, starting from Awake.
 */
using UnityEngine;
public class KeepAround:MonoBehaviour {
    public virtual void Awake() {
        DontDestroyOnLoad(this.transform.gameObject);
    }
}
