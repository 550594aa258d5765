/*
 * Lays out a straight run of road segments as children of this object, each a random pick of four
 * prefabs, with segment n at local z = (n - 1) * roadDistance and raised by highRoad. Awake
 * publishes the static instance and builds segments 1 to 10; further segments come from calls to
 * createRoads with the next number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BotRoad : MonoBehaviour {
    public GameObject road1;
    public GameObject road2;
    public GameObject road3;
    public GameObject road4;
    public static BotRoad instance;
    public GameObject pooling;
    public float roadDistance = 62;
    public int lastRoad = 10;
    public Dictionary<int, GameObject> roads = new Dictionary<int, GameObject>();
    private float highRoad = 0.01f;
    System.Random rand = new System.Random();
    private void Awake() {
        instance = this;
        createStartRoads();
    }
    void createStartRoads() {
        for (int i = 1; i <= 10; i++)
            createRoads(i);
    }
    public void createRoads(int roadNumber) {
        GameObject road = null;
        // Next excludes its upper bound, so the index runs 1 to 4.
        int roadIndex = rand.Next(1, 5);
        switch (roadIndex) {
            case 1:
                road = road1;
                break;
            case 2:
                road = road2;
                break;
            case 3:
                road = road3;
                break;
            case 4:
                road = road4;
                break;
            default:
                break;
        }
        var roadInst = Instantiate(road, transform.TransformPoint(new Vector3(0, highRoad, (roadNumber - 1) * roadDistance)), Quaternion.identity);
        roadInst.transform.SetParent(gameObject.transform);
        roadInst.name = "Road_"+roadNumber.ToString();
        // Add throws if this number is already present.
        roads.Add(roadNumber, roadInst);
        lastRoad = roadNumber;
    }
}
