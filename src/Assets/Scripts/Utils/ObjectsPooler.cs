/*
 * A singleton pool that creates instancesNumber inactive copies of each prefab as its children.
 * instantiate hands out the first inactive copy, detached and notified through onPoolEnable.
 * destroy returns one by reparenting and deactivating it. When every copy of a prefab is in use,
 * the pool grows by another batch.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectsPooler : MonoBehaviour {

    private static ObjectsPooler _instance; 

	[SerializeField] private Pool[] _pools;
    /// <summary>
    /// Holds one list per entry of _pools, at the same index.
    /// </summary>
    private List<List<GameObject>> _objects;

    /****************/

    public static ObjectsPooler instance {
        get {
            if(_instance == null) {
                _instance = FindObjectOfType<ObjectsPooler>();

                if(_instance == null) {
                    var obj = new GameObject("[OBJECTS_POOLER]");
                    _instance = obj.AddComponent<ObjectsPooler>();
                }
            }
            return _instance;
        }
    }

    public Pool[] pools {
        get { return _pools; }
    }

    /****************/

    void Awake() {
        // A duplicate destroys its whole GameObject, along with any copies it would have created.
        if (_instance == null) _instance = this;
        else { DestroyImmediate(gameObject); return; }

        setupPooling();
    }

    private void setupPooling() {
        _objects = new List<List<GameObject>>();

        for(int i = 0; i < _pools.Length; i++) {
            _objects.Add(new List<GameObject>());
            for(int j = 0; j < _pools[i].instancesNumber; j++) {
                _objects[i].Add(Instantiate(_pools[i].prefab));
                _objects[i][j].transform.SetParent(transform);
                _objects[i][j].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Prefab names are matched exactly; an unknown name returns null.
    /// </summary>
    public GameObject instantiate(string objectName) {

        int index = findObjectByName(objectName);

        if(index == -1)
            return null;

        for(int i = 0; i < _objects[index].Count; i++) {
            // Any copy that is not active itself counts as free, including one deactivated by
            // other code.
            if(!_objects[index][i].activeSelf) {
                _objects[index][i].SetActive(true);
                _objects[index][i].transform.SetParent(null);
                _objects[index][i].SendMessage("onPoolEnable", null, SendMessageOptions.DontRequireReceiver);
                return _objects[index][i];
            }
        }

        // E.g. with all 10 copies active, 10 more are added and the recursive call returns the
        // eleventh.
        regenerateObjects(objectName);
        return instantiate(objectName);
    }

    /// <summary>
    /// Returning an object keeps it for reuse rather than destroying it.
    /// </summary>
    public void destroy(GameObject toDestroy) {
        toDestroy.transform.SetParent(transform);
        toDestroy.SetActive(false);
    }

    /// <summary>
    /// With duplicate prefab names, the first pool wins.
    /// </summary>
    private int findObjectByName(string objectName) {
        for(int i = 0; i < _pools.Length; i++) {
            if(_pools[i].prefab.name == objectName) {
                return i;
            }
        }

        // pas trouvé
        return -1;
    }

    private void regenerateObjects(string objectName) {

        int index = findObjectByName(objectName);

        for(int i = 0; i < _pools[index].instancesNumber; i++) {
            _objects[index].Add(Instantiate(_pools[index].prefab));
            _objects[index][(_objects[index].Count - 1)].transform.SetParent(transform);
            _objects[index][(_objects[index].Count - 1)].SetActive(false);
        }

    }

}

/// <summary>
/// instancesNumber sets both the initial count and the size of each growth batch.
/// </summary>
[System.Serializable] public class Pool {
    public GameObject prefab;
    public int instancesNumber = 10;
}
