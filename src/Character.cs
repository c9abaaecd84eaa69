using System;

/// <summary>
/// The saved game's record: GameControllerScript.SaveGame writes one and LoadGame restores from it.
/// </summary>
[Serializable]
public class Character {
	public string name;
	public int _levelNumber;
	public int _moneyCount;
	public int _bulletCount;
	public int _health;
	public bool _isGameOver;
	public int _currentStar;
	public float _additionalTime;
	public bool _IsFirstStartScene;
	public bool _isOffice1MoneyTaken;
	public bool _isOffice2MoneyTaken;
	public bool _isOffice3MoneyTaken;
	public bool _isPoliceOffice1PrisonTaken;
	public float _x;
	public float _y;
	public float _z;
	public float _xRot;
	public float _yRot;
	public float _zRot;
	public float _wRot;
}
