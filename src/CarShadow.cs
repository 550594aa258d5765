using UnityEngine;

public class CarShadow : MonoBehaviour
{
    GameObject carTransform;

    void Start()
    {
        // Until AddCar runs one second in, carTransform is null and Update does nothing.
        Invoke("AddCar", 1);
    }

    void Update()
    {
        if (carTransform != null)
        {
            Vector3 a = carTransform.transform.position;
            // A car below height 1 puts the shadow at y -0.7, and a higher one puts it at -4.
            if (a.y < 1)
            {
                transform.position = new Vector3(carTransform.transform.position.x, -.7f, carTransform.transform.position.z);
            }
            else
            {
                transform.position = new Vector3(carTransform.transform.position.x, -4, carTransform.transform.position.z);
            }
        }
    }

    void AddCar()
    {
        // In multiplayer only BotShadow stays and tracks the bot, and other shadows are destroyed.
        if (!ServerHandler.instance.multiplayer)
        {
            carTransform = OBDAVIO_PlayerHandler.Instance.gameObject;
        }
        else if (gameObject.name == "BotShadow")
        {
            carTransform = GameObject.Find("Bot_Car(Clone)").gameObject;
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
