/*
 * Each physics step keeps the BotRoad segments around the two cars: the car with the larger local
 * z decides when the next segment is appended, and the trailing car's segment number decides which
 * segment ahead is switched on and which one behind is destroyed. getPositin maps z to segment
 * numbers with BotRoad's spacing.
 */
using System.Collections.Generic;
using UnityEngine;
public class RoadManager : MonoBehaviour {
    GameObject myCar;
    bool setBot;
    public static RoadManager instance;
    void Awake() {
        myCar = GameObject.Find(ServerHandler.instance.carName);
        instance = this;
    }
    void FixedUpdate() {
        manageRoad();
        DestroyRoad();
    }
    void DestroyRoad() {
        // Removes the segment two behind the trailing car; ContainsKey skips it once it is gone.
        if (BotRoad.instance.roads.ContainsKey(getPositin(getsecondCar()) - 2)) {
            int indexRemoved = (getPositin(getsecondCar()) - 2);
            Destroy(BotRoad.instance.roads[indexRemoved].gameObject);
            BotRoad.instance.roads.Remove(indexRemoved);
        }
    }
    void manageRoad() {
        CreateRoad();
        ActiveRoad();
    }
    void ActiveRoad() {
        int actveRoad = getPositin(getsecondCar()) + 4;
        // The indexer throws if segment trailing + 4 was never created or was removed.
        GameObject road = BotRoad.instance.roads[actveRoad];
        if (!road.active) {
            road.SetActive(true);
        }
    }
    void CreateRoad() {
        if (ServerHandler.instance.gameStarted) {
            // With lastRoad 10, a leader on segment 6 triggers segment 11, keeping four segments
            // beyond the leader.
            if (getPositin(getFirstCar()) >= ((BotRoad.instance.lastRoad) - 4)) {
                int removed = (getPositin(getFirstCar()) - 2);
                BotRoad.instance.createRoads(BotRoad.instance.lastRoad + 1);
                // Segment leader - 2 is hidden only when it lies beyond the trailing car's active
                // range.
                if (removed > getPositin(getsecondCar()) + 4)
                    BotRoad.instance.roads[removed].SetActive(false);
            }
        }
    }
    void newCreateRoad() {
        if (ServerHandler.instance.gameStarted) {
            if (getPositin(getFirstCar()) >= ((BotRoad.instance.lastRoad) - 4)) {
                int removed = (getPositin(getFirstCar()) - 2);
                BotRoad.instance.createRoads(BotRoad.instance.lastRoad + 1);
                if (removed > getPositin(getsecondCar()) + 4)
                    BotRoad.instance.roads[removed].SetActive(false);
            }
        }
    }
    public GameObject getFirstCar() {
        GameObject firstCar = null;
        // Ties go to the bot.
        if (myCar.transform.localPosition.z > ServerHandler.instance.bot.transform.localPosition.z) {
            firstCar = myCar;
        }
        else {
            firstCar = ServerHandler.instance.bot;
        }
        return firstCar;
    }
    public GameObject getsecondCar() {
        GameObject secondCar = null;
        if (myCar.transform.localPosition.z > ServerHandler.instance.bot.transform.localPosition.z) {
            secondCar = (ServerHandler.instance.bot);
        }
        else {
            secondCar = myCar;
        }
        return secondCar;
    }
    int getPositin(GameObject car) {
        // Truncate then add 1: z 130 with spacing 62 gives 2.09, so segment 3; the cast rounds
        // toward zero, so any z strictly between -62 and 62 maps to 1.
        return (int)((car.transform.localPosition.z / BotRoad.instance.roadDistance))+1;
    }
}
