using UnityEngine;

/// <summary>
/// 让一个物体不停地转动。刚刚开始转动的时候随机选择转动速度和方向
/// </summary>
public class RotateForever : MonoBehaviour {
	//每次转动的速度
	private float speed;
	
	private void OnEnable () {
		//随机选择方向
		speed = Random.Range(180f, 360f)*(Random.Range(0,2)==0?-1:1);
	}
	
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(0,speed*Time.deltaTime,0);
	}
}
