/*
 * A trigger volume that shows a zone's objects when the player comes in and hides them when the
 * player leaves, or does the reverse when _isForEnterSwitchOn is false. Entering switches on the
 * listed parts, gives their cars and walkers the zone number and stores that number in a static
 * shared by all zones. Leaving hides the parts, except police cars and some cars depending on
 * their ganged flags, and stops the player's audio. isInside makes showing and hiding alternate.
 */
using UnityEngine;

public class ZoneEnterScript : MonoBehaviour {

	//Полный список составных частей зоны
	public  GameObject[] _list;
	/// <summary>
	/// Stops repeated enter or exit events from toggling the zone twice.
	/// </summary>
	private bool isInside;
    //Номер выбранной зоны
    public  int _zoneNumber;
	//Номер текущей зоны в котором находиться пользователь
	public static int _ZonePlayerCurrentNumber = 0;
	/// <summary>
	/// When false the volume works in reverse: entering hides the zone and leaving shows it.
	/// </summary>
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
                            var carList = _list[i].GetComponentsInChildren<CarScript>();
                            if (carList != null) {
                                foreach (var car in carList) {
                                    car._ZoneNumber = _zoneNumber;
                                }
                            }

                            //*****************************************
                            var personList = _list[i].GetComponentsInChildren<WalkinPersonScript>();
                            if (personList != null) {
                                foreach (var person in personList) {
                                    person._ZoneNumber = _zoneNumber;
                                }
                            }
                        }

                    }

                    isInside = true;
                    // Static, so it holds the zone most recently entered across all instances;
                    // leaving does not reset it.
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
                        var carList = _list[i].GetComponentsInChildren<CarScript>();
                        //如果有该组件
                        if (carList != null && carList.GetLength(0) > 0) {
                            foreach (var car in carList) {
                                if (car._IsPoliceCar == false && car._IsBeenGengedBefore == false) {
                                    if (car._CanBeGanged) {
                                        car.gameObject.transform.parent.gameObject.SetActive(false);
                                    } else {
                                        car.gameObject.SetActive(false);
                                    }
                                }
                            }
                        } else {
                            _list[i].SetActive(false);
                        }
                    }

                    isInside = false;

                    // Requires an object named MAX to exist when the player leaves.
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
