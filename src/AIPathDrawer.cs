/*
 * Debug helper that spawns a marker prefab at each cell of a path. Other code reaches it through
 * the static instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIPathDrawer : MonoBehaviour {
    
    public static readonly bool IS_PATH_DEBUG = false;

    public GameObject go_point;
    public float pointDepth = -3f;
    
    public static AIPathDrawer instance = null;
    void Awake() {
        // Last component to wake becomes the shared instance.
        instance = this;
    }
    void Start() {
        if (IS_PATH_DEBUG) {
            Debug.LogWarning ("[AIPathDrawer] Path Debug on");
        }
    }
    public void DebugPath(List<Point> path) {
        for (int i = 0; i < path.Count; i++) {
            // Grid to world: x = column, y = -row, the inverse of the row = -y conversion in
            // BaseAImono.
            DrawAt (new Vector2(path[i].column, -path[i].row));
        }
    }
    public void DrawAt (Vector2 position) {
        GameObject.Instantiate (go_point, new Vector3 (position.x, position.y, pointDepth), Quaternion.identity);
    }
}
