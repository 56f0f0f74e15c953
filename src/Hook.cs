/*
 * Handles the hook's trigger touching an object with a Fish component, but only while the player
 * holds no catch and is not pulling. A fish that can be hooked is caught. Otherwise the eat sound
 * plays, the fish gets speedFailure as its speed, the player switches to pulling, and the hook
 * sprite turns fully transparent.
 */
using UnityEngine;

public class Hook : MonoBehaviour {
    public float speedFailure;

    void Start() {

    }

    void Update() {

    }

    public void OnTriggerEnter2D(Collider2D other) {
        if (!PlayerController.Instance.hooked && !PlayerController.Instance.pull) {
            if(Hookable(other.gameObject)) {
                Catch(other.gameObject);
                other.gameObject.GetComponent<Fish>().hooked = true;
            } else {
                PlayerController.Instance.Failure();
                other.gameObject.GetComponent<Fish>().speed = speedFailure;
                PlayerController.Instance.pull = true;
                GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 0);
            }
        }
    }

    public void Catch(GameObject _gameObject) {
        PlayerController.Instance.hooked = true;
        PlayerController.Instance.hookedObject = _gameObject;

        // Garbage and Treasure are still held on the hook but are not added to GameInfo.
        if (!_gameObject.tag.Equals("Garbage") && !_gameObject.tag.Equals("Treasure")) {
            GameInfo.Instance.Add(_gameObject.GetComponent<SpriteRenderer>().sprite.name, _gameObject.GetComponent<Fish>().mass, _gameObject.GetComponent<Fish>().value);
        }
    }

    public bool Hookable(GameObject _gameObject) {
        // Mass above GameInfo.charParam or the shark flag rejects the catch, and the eat sound
        // plays here as a side effect.
        if (_gameObject.GetComponent<Fish>().mass > GameInfo.charParam || _gameObject.GetComponent<Fish>().shark) {
            GameManager.Instance.PlayOneShotEatSound();
            return false;
        }

        return true;
    }
}
