/*
 * Builds, outside networked play, a dormant copy of every enemy slot of every Spawner tagged with
 * Global.SPAWNER_TAG when the scene starts, so Spawner.processActive can activate a ready object
 * instead of instantiating one. Objects are grouped by spawner, then by prefab index, then by slot
 * index, matching the cursor Spawner uses. Each copy already has its mesh child and, when chosen,
 * its advanced variant, and is parked inactive at Actor.INVALID_POS. Active is published only
 * after the whole pool is built.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyPool : MonoBehaviour
{

	/// <summary>
	/// The outer list index follows spawner.m_enemyPrefabs and the inner index runs over
	/// m_enemyNumber[i]; for example, numbers {3, 1} give inner lists of 3 and 1 objects.
	/// </summary>
	public Dictionary<Spawner , List<List<GameObject>>> EnemyInPool;

	/// <summary>
	/// Stays null in networked games, because InitEnemysInPool returns before assigning it, so
	/// spawners there always instantiate.
	/// </summary>
	public static EnemyPool Active = null;
    // Use this for initialization
    void Start()
    {
        InitEnemysInPool();
    }


    public void InitEnemysInPool()
    {
        // Networked games instantiate through Network.Instantiate in Spawner, so no pool is built
        // and EnemyPool.Active is not set.
        if (Global.IsNetWork)
            return;

        EnemyInPool = new Dictionary<Spawner, List<List<GameObject>>>();

        GameObject[] SpawnerObjects = GameObject.FindGameObjectsWithTag(Global.SPAWNER_TAG);
        foreach (GameObject go in SpawnerObjects)
        {

            Spawner spawner = go.GetComponent<Spawner>();
            if (spawner)
            {
                List<List<GameObject>> enemyObjectList = new List<List<GameObject>>();
                
                for (int i = 0; i < spawner.m_enemyPrefabs.Length; i++)
                {
                    List<GameObject> enemyObjects = new List<GameObject>();
                    
                    // m_enemyNumber is read at every prefab index, so it must be at least as long
                    // as m_enemyPrefabs.
                    for (int j = 0; j < spawner.m_enemyNumber[i]; j++)
                    {
						GameObject enemyPrefab = spawner.m_enemyPrefabs[i];
						
						bool advanced = false;
						// In endless mode the advanced variant is used when the level asks for it;
						// otherwise it is used when the selected character's wave level is above
						// Global.MAX_LEVEL.
						if(EndlessLevel.Active)
						{
							if(EndlessLevel.Active.UsingAdvancedEnemy())
							{
								Enemy enemy = enemyPrefab.GetComponent<Enemy>();
								if(enemy.m_advancedVersion)
								{
									enemyPrefab = enemy.m_advancedVersion;
									advanced = true;
								}	
							}
						}
						else
						{
							int level = DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
							if(level > Global.MAX_LEVEL)
							{
								Enemy enemy = enemyPrefab.GetComponent<Enemy>();
								if(enemy.m_advancedVersion)
								{
									enemyPrefab = enemy.m_advancedVersion;
									advanced = true;
								}	
							}
						}
						
						
                        // Spawned at Actor.INVALID_POS so it stays out of play until processActive
                        // moves it to a free spot.
                        GameObject enemyObject = (GameObject)Instantiate(enemyPrefab, Actor.INVALID_POS, Quaternion.identity);

                        Actor activeEnemy = enemyObject.GetComponent<Actor>();
                        if (activeEnemy && activeEnemy.m_meshPrefab)
                        {
                            GameObject meshGo = (GameObject)Instantiate(activeEnemy.m_meshPrefab, Actor.INVALID_POS, Quaternion.identity);
                            activeEnemy.MeshObject = meshGo;
                            meshGo.name = Global.MESH_CHILD_NAME;
                            meshGo.transform.parent = enemyObject.transform;
                        }

						Enemy enemyComponent = enemyObject.GetComponent<Enemy>();
						if(enemyComponent && advanced)
						{
							enemyComponent.m_isAdv = true;
						}

                        // Kept inactive until processActive calls SetActiveRecursively(true) on
                        // this exact slot.
                        enemyObject.SetActiveRecursively(false);

                        enemyObjects.Add(enemyObject);
                    }
                    
                    enemyObjectList.Add(enemyObjects);
                }
                
                EnemyInPool.Add(spawner , enemyObjectList);
            }
        }

		Active = this;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
