/*
 * Keeps this shadow under a car's x and z position once a car is picked one second after start. In
 * single player it follows the player's object. In multiplayer it follows the bot car only if this
 * object is named BotShadow; otherwise it destroys itself.
 */
using UnityEngine;

public class CarShadow : MonoBehaviour
{
    GameObject car;

    void Start()
    {
        // Until AddCar runs one second in, car is null and Update does nothing.
        Invoke("AddCar", 1);
    }

    void Update()
    {
        if (car != null)
        {
            // For example, a car at y 0.5 puts the shadow at y -0.7, while a car at y 1 or higher
            // drops it to -4.
            if (car.transform.position.y < 1)
            {
                transform.position = new Vector3(car.transform.position.x, -.7f, car.transform.position.z);
            }
            else
            {
                transform.position = new Vector3(car.transform.position.x, -4, car.transform.position.z);
            }
        }
    }

    void AddCar()
    {
        if (!ServerHandler.instance.multiplayer)
        {
            car = OBDAVIO_PlayerHandler.Instance.gameObject;
        }
        else if (gameObject.name == "BotShadow")
        {
            car = GameObject.Find("Bot_Car(Clone)").gameObject;
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
