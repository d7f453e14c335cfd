/*
 * SpawnPoint places enemies in a 3×3 grid around itself and marks itself busy for 3 seconds.
 * Spawner reads wave rows from an XML TextAsset and sets GameManager.maxWave from the last row.
 * While the player can control, it steps through the rows in order. A row for a later wave waits
 * until no enemies are alive. The prefab named by the row is then spawned at the spawn point it
 * indexes.
 */
using UnityEngine;
using System.Collections;

public class SpawnPoint : MonoBehaviour {
	
	public GameObject				spEffect;

	private Transform		myTransform;
	private tk2dSpriteAnimator	spawnEffect;
	
	private float				_spawnInterval;
	
	public bool					isEmpty = true;
	
	/// <summary>
	/// Index 0 is the point itself, 1 to 4 are the four sides 2 units away, and 5 to 8 are the
	/// corners. The grid is filled once in Start, so later moves of the point are not followed.
	/// </summary>
	private Vector3[]			localPostion = new Vector3[9];

	void OnDrawGizmos(){

		Gizmos.DrawIcon(this.transform.position, "Spawner.tif");
	}

	// Use this for initialization
	void Start () {
		
		myTransform = transform;
		
		localPostion[0] = myTransform.position;
		localPostion[1] = myTransform.position + new Vector3(-2f, 0f, 0f);
		localPostion[2] = myTransform.position + new Vector3(0f, 2f, 0f);
		localPostion[3] = myTransform.position + new Vector3(2f, 0f, 0f);
		localPostion[4] = myTransform.position + new Vector3(0f, -2f, 0f);
		localPostion[5] = myTransform.position + new Vector3(-2f, 2f, 0f);
		localPostion[6] = myTransform.position + new Vector3(2f, 2f, 0f);
		localPostion[7] = myTransform.position + new Vector3(-2f, -2f, 0f);
		localPostion[8] = myTransform.position + new Vector3(2f, -2f, 0f);
		
		spawnEffect = spEffect.GetComponent<tk2dSpriteAnimator>();
		
	}

	// Update is called once per frame
	void Update () {
	
		_spawnInterval -= Time.deltaTime;
		
		// isEmpty returns to true 3 seconds after the last SpwanEnemy call.
		if(!isEmpty && _spawnInterval <= 0f)
			isEmpty = true;
		
	}
	
	/// <summary>
	/// number indexes localPostion, so it must be 9 or less. The effect animation is restarted once
	/// per enemy.
	/// </summary>
	public	void SpwanEnemy(Transform enemyPrefab, int number){
		
		_spawnInterval = 3f;
		isEmpty = false;
		
		for(int i = 0; i < number; i++){
			
			spawnEffect.Play();
			
			Instantiate(enemyPrefab, localPostion[i], Quaternion.identity);
		}
		
	}

}


public class Spawner : MonoBehaviour {
	
	[System.Serializable]
	
	public class EnemyTable{
		public	Transform		enemyPrefab;
		public	string			enemyName					= string.Empty;
	}
	
	public	EnemyTable[]		myEnemies;
	
	public	GameObject[]		spawnPoints = new GameObject[7];
	
	public	TextAsset			xmlLevelData;

	private SpawnPoint[]		_spawnPoints				= new SpawnPoint[7]; 
	private GameManager			_myGame						= GameManager.GetInstance;
	
	public class SpawnData{
		
		public	int				wave			= 1;
		public	string			enemyname		= string.Empty;
		public	int				number;
		public	int				spawn;
		
	};
	
	private ArrayList _myEnemyList;
	
	private int _myIndex;
	
	// Use this for initialization
	void Start () {
	
		for(int i = 0; i <= 6; i++){
			
			_spawnPoints[i] = spawnPoints[i].GetComponent<SpawnPoint>();
		}
		
		ReadXml();
		
		// The last row's wave is taken as the maximum, so rows are read as ascending by wave. At
		// least one row is required here.
		SpawnData _maxSpawnData = (SpawnData)_myEnemyList[_myEnemyList.Count - 1];
		
		_myGame.maxWave = _maxSpawnData.wave;
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if(_myGame.myPlayerScript.canControl){
			
			SpawnEnemy();
		}
	
	}
	
	void ReadXml(){
		
		_myEnemyList = new ArrayList();
		
		XMLParser _parser = new XMLParser();
		
		XMLNode _rootNode = _parser.Parse(xmlLevelData.text);
		
		// Each table element under the first ROOT node is one row. int.Parse throws if a wave,
		// number or spawn attribute is not an integer.
		XMLNodeList _tableNodeList = _rootNode.GetNodeList("ROOT>0>table");
		
		for(int i = 0; i < _tableNodeList.Count; i++){
			
			string		_waveStr				= _rootNode.GetValue("ROOT>0>table>"+i+">@wave");

			string		_enemyNameStr			= _rootNode.GetValue("ROOT>0>table>"+i+">@enemyname");
			
			string		_numberStr				= _rootNode.GetValue("ROOT>0>table>"+i+">@number");
			
			string		_spawnStr				= _rootNode.GetValue("ROOT>0>table>"+i+">@spawn");
			
			SpawnData	_spawnData				= new SpawnData();
			
			_spawnData.wave							= int.Parse(_waveStr);
			_spawnData.enemyname					= _enemyNameStr;
			_spawnData.number						= int.Parse(_numberStr);
			_spawnData.spawn						= int.Parse(_spawnStr);
			
			_myEnemyList.Add(_spawnData);
		}
	}
	
	void SpawnEnemy(){
		
		if(_myIndex >= _myEnemyList.Count) return;
		
		SpawnData _currentData = (SpawnData)_myEnemyList[_myIndex];
		
		// Example: after wave 1, a wave 2 row waits while liveEnemy > 0. Rows sharing the current
		// wave spawn one per frame without waiting.
		if(_myGame.wave < _currentData.wave && _myGame.liveEnemy > 0)
			return;		
		
		if(_myGame.wave <= _currentData.wave){

			_myGame.wave = _currentData.wave;
			
			Transform _enemy = FindEnemy(_currentData.enemyname);
			
			// An unknown enemy name skips the spawn but still advances _myIndex.
			if(_enemy != null)
				_spawnPoints[_currentData.spawn].SpwanEnemy(_enemy, _currentData.number);
			
			_myIndex++;
			
			if(_myIndex >= _myEnemyList.Count) return;
		}
	}
	
	
	Transform FindEnemy(string enemyName){
		
		foreach(EnemyTable et in myEnemies){
			
			// The first entry whose name compares equal wins. If none matches, null is returned.
			if(et.enemyName.CompareTo(enemyName) == 0){
				return et.enemyPrefab;
			}
		}
		
		return null;
	}
	
	
}
