/*
 * Shows a short message on a UI Text that fades out and then hides itself. Start makes the text
 * transparent and deactivates the object. SetColor(r, g, b) sets full alpha and reactivates it,
 * and Update then lowers alpha by deltaTime divided by displaySpeed; at speed 1 the message fades
 * over about one second of unpaused time.
 */
using UnityEngine;
using UnityEngine.UI;

public class Notification : MonoBehaviour {

    private Text notification;
    private Color color;
    private float displaySpeed = 1f;

    void Awake() {
        notification = GetComponent<Text>();
    }
    
    void Start() {
        if (transform.GetComponent<Text>() != null) {
            transform.GetComponent<Text>().color = new Color(transform.GetComponent<Text>().color.r,
                transform.GetComponent<Text>().color.g, transform.GetComponent<Text>().color.b, 0f);
        }

        gameObject.SetActive(false);
    }

    void Update() {
        if (color.a > 0) {
            notification.color = new Color(color.r, color.g, color.b, color.a);
            if (!PlayerStatue.isPausing) {
                color.a -= Time.deltaTime / displaySpeed;
            }

            if (color.a < 0) {
                notification.color = new Color(color.r, color.g, color.b, 0f);
                gameObject.SetActive(false);
            }
        }
    }

    public void SetText(string text) {
        notification.text = text;
    }

    /// <summary>
    /// Unlike the three-float overload, this one does not activate the object, so no fade runs
    /// until something else enables it.
    /// </summary>
    public void SetColor(Color color) {
        this.color = color;
        this.displaySpeed = 1f;
    }
    
    public void SetColor(float r, float g, float b) {
        this.color = new Color(r, g, b, 1f);
        this.displaySpeed = 1f;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Both SetColor overloads reset the speed to 1, so call this after them.
    /// </summary>
    public void SetSpeed(float speed) {
        this.displaySpeed = speed;
    }
}
