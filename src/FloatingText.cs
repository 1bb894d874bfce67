using UnityEngine;
using UnityEngine.UI;
   
public partial class FloatingText : MonoBehaviour {
   public float scroll;
   public float duration;

   public float alpha;
   public Color color;


   public FloatingText() {
	  this.color = new Color(0.8f, 0.8f, 0f, 1f);
	  this.scroll = 0.05f;
	  this.duration = 1.5f;
   }
   
   // Use this for initialization
   void Start() {
     gameObject.GetComponent<Text>().color = color;
	 alpha = 1;
   }
 
   // Update is called once per frame
   void Update() {
     if(alpha > 0) {
       transform.position = new Vector3(transform.position.x, transform.position.y + scroll * Time.deltaTime, transform.position.z);
	   // Alpha drops from 1 to 0 over duration seconds: 1.5 seconds by default, then the object
	   // destroys itself.
	   alpha -= (Time.deltaTime / duration);
	   // Only the alpha changes; the text keeps its own colour, and the material that other
	   // UI text shares is left alone.
	   Color newColor = color;
	   newColor = new Color(newColor.r, newColor.g, newColor.b, alpha);
	   gameObject.GetComponent<Text>().color = newColor;
	 } else {
	   Destroy(this.gameObject);
	 }
   }


}
