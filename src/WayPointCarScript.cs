using UnityEngine;

public class WayPointCarScript : MonoBehaviour {

	public int numberInWay;


	public  bool _IsLowSpeedBeforeAction;
	//По-умолчанию скорость, не обновялеться при столкновении с новым waypoint
	//скорость обновляеться даже если игрок не управляет машиной, при столкновении с новым waypoint

	public bool _IsUpSpeed;
	//скорость обновляеться, только если игрок управляет машиной при столкновении с новым waypoint

	//0  - Прямо
	//1 - Налево
	//2 - Направо
	public int _TurnDirection;
	public bool _IsOnCross;
}
