using UnityEngine;

public class ZoneEnterScript : MonoBehaviour {

	//Полный список составных частей зоны
	public  GameObject[] _list;
	private bool isInside;
    //Номер выбранной зоны
    public  int _zoneNumber;
	//Номер текущей зоны в котором находиться пользователь
	public static int _ZonePlayerCurrentNumber = 0;
	public bool _isForEnterSwitchOn = true;

    private void SwitchOn(Collider other)
    {
        if (!isInside) {
            if (other.gameObject.tag == "Player") {
                //=================================================    
                if ((other.gameObject.name.Contains("MAX") && !PlayerScript._IsCarControll) || (other.gameObject.name.Contains("Car") && PlayerScript._IsCarControll)) {
                    for (int i = 0; i < (_list.GetLength(0)); i++) {
                        //*****************************************
                        if (_list[i].tag == "PoliceCarZone") {
                            if (PoliceWalkScript._IsStartShootingTrigger) {
                                _list[i].SetActive(true);
                            }
                        } else {
                            _list[i].SetActive(true);

                            for (int j = 0; j < (_list[i].transform.childCount); j++) {
                                _list[i].transform.GetChild(j).gameObject.SetActive(true);
                            }

                            //*****************************************
                            var list1 = _list[i].GetComponentsInChildren<CarScript>();
                            if (list1 != null) {
                                foreach (var list in list1) {
                                    list._ZoneNumber = _zoneNumber;
                                }
                            }

                            //*****************************************
                            var list2 = _list[i].GetComponentsInChildren<WalkinPersonScript>();
                            if (list1 != null) {
                                foreach (var list in list2) {
                                    list._ZoneNumber = _zoneNumber;
                                }
                            }
                        }

                    }

                    isInside = true;
                    _ZonePlayerCurrentNumber = _zoneNumber;
                }
            }
        }
    }

    private void SwitchOff(Collider other)
    {
        if (isInside) {
            if (other.gameObject.tag == "Player") {
                //=================================================
                if ((other.gameObject.name.Contains("MAX") && !PlayerScript._IsCarControll) || (other.gameObject.name.Contains("Car") && PlayerScript._IsCarControll)) {
                    for (int i = 0; i < (_list.GetLength(0)); i++) {
                        var list = _list[i].GetComponentsInChildren<CarScript>();
                        //如果有该组件
                        if (list != null && list.GetLength(0) > 0) {
                            foreach (var temp in list) {
                                if (temp._IsPoliceCar == false && temp._IsBeenGengedBefore == false) {
                                    if (temp._CanBeGanged) {
                                        temp.gameObject.transform.parent.gameObject.SetActive(false);
                                    } else {
                                        temp.gameObject.SetActive(false);
                                    }
                                }
                            }
                        } else {
                            _list[i].SetActive(false);
                        }
                    }

                    isInside = false;

                    GameObject.Find("MAX").GetComponent<PlayerScript>().StopAllAudio();
                }
            }
        }
    }

    private void OnTriggerEnter(Collider other) {
        if(_isForEnterSwitchOn)
        {
            SwitchOn(other);
        }
        else
        {
            SwitchOff(other);
        }
    }

    private void OnTriggerExit(Collider other) {
        if(_isForEnterSwitchOn)
        {
            SwitchOff(other);
        }
        else
        {
            SwitchOn(other);
        }
    }
}
