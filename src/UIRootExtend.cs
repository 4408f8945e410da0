/*
 * Keeps UIRoot's virtual width at ManualWidth on screens taller than the design aspect, by raising
 * manualHeight every physics step.
 */
using System.Runtime.CompilerServices;
using UnityEngine;


[RequireComponent(typeof(UIRoot))]
public class UIRootExtend : MonoBehaviour {
   private UIRoot uiRoot;

   public int ManualWidth = 640;

   public int ManualHeight = 960;

   private void Awake() {
      this.uiRoot = base.GetComponent<UIRoot>();
   }

   private void FixedUpdate() {
      // With 640x960 (ratio 1.5), a 1080x2340 screen (ratio about 2.17) gets round(640 / 1080 *
      // 2340) = 1387. Screens at or below 1.5 keep 960.
      if (System.Convert.ToSingle(Screen.height) / Screen.width > System.Convert.ToSingle(this.ManualHeight) / this.ManualWidth) {
         this.uiRoot.manualHeight = Mathf.RoundToInt(System.Convert.ToSingle(this.ManualWidth) / Screen.width * Screen.height);
      } else {
         this.uiRoot.manualHeight = this.ManualHeight;
      }
   }
}
