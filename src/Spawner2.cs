/*
 * Spawns random enemies each frame while the player can control and GameManager.enemyPower is
 * below maxEnemyPower. RandomEnemy picks a type index from the cumulative probability row chosen
 * by possibilityIndex. SpawnEnemy drops that type at a random spawn point if the point is not
 * busy.
 */
using UnityEngine;

public class Spawner2 : MonoBehaviour {
	
	public GameObject[]			spawnPoints = new GameObject[7];
	
	public int					possibilityIndex;
	
	public Transform[]			enemyForThisLevel; 

	private SpawnPoint[]		_spawnPoints					= new SpawnPoint[7]; 
	
	public float [][] possibility = new float[6][];
	
	// Use this for initialization
	void Start () {
	
		// Rows are cumulative thresholds. With row 0, a random value of 0.8 passes 0.7, stops at
		// 0.87 and gives type 1. Every row ends at 1, so the search stops by the last index.
		possibility[0] = new float[]{0.7f, 0.87f, 0.9f, 1f, 1f, 1f, 1f, 1f, 1f};
		possibility[1] = new float[]{0.4f, 0.5f, 0.53f, 0.6f, 0.8f, 1f, 1f, 1f, 1f};
		possibility[2] = new float[]{0.4f, 0.5f, 0.53f, 0.62f, 0.8f, 1f, 1f, 1f, 1f};
		possibility[3] = new float[]{0f, 0f, 1f, 1f, 1f, 1f, 1f, 1f, 1f};
		possibility[4] = new float[]{1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f};
		possibility[5] = new float[]{0f, 0f, 0f, 0f, 0.5f, 1f, 1f, 1f, 1f};
		
		for(int i = 0; i <= 6; i++){
		
			_spawnPoints[i] = spawnPoints[i].GetComponent<SpawnPoint>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if(GameManager.GetInstance.myPlayerScript.canControl && GameManager.GetInstance.enemyPower < GameManager.GetInstance.maxEnemyPower){
			
			SpawnEnemy( RandomEnemy(possibilityIndex) );
		}
	
	}
	
	private void SpawnEnemy(int enemyType){
		int spawnAmount = 1;
		
		// Integer Random.Range excludes the upper bound, so one of the seven points is picked.
		int spawnPointInt = Random.Range(0, _spawnPoints.Length);
		
		if(enemyType == 0){
			// Type 0 comes in groups of 1 to 8, type 1 in groups of 1 or 2, and other types
			// singly.
			spawnAmount = Random.Range(1, 9);
		}
		else if(enemyType == 1){
			spawnAmount = Random.Range(1,3);
		}
		
		
		// A busy point drops this spawn. Update tries again next frame with fresh random choices.
		if(_spawnPoints[spawnPointInt].isEmpty){
			_spawnPoints[spawnPointInt].SpwanEnemy(enemyForThisLevel[enemyType], spawnAmount);
		}
	
	}
	
	
	private int RandomEnemy(int currentPossibilityIndex){
		
		int resultIndex = 0;
		
		float _rnd = Random.value;
		
		for(; _rnd > possibility[currentPossibilityIndex][resultIndex]; resultIndex++){
			
		}
	
		// Type 3 is replaced by type 0 while any building is alive.
		if(resultIndex == 3 && GameManager.GetInstance.liveBuilding > 0){
			resultIndex = 0;
		}
		return resultIndex;
	}
	
}
