/*
 * Runs a drive-thru customer loop that only the host advances. The host moves the car from the
 * entrance to the middle node and asks for an order there. After a G press completes the order, it
 * moves the car to the exit and swaps in a new car. Clients get RPCs telling them to spawn their
 * own local car, follow the host's car position each frame, show the host's text and destroy their
 * car.
 */
using Unity.Netcode;
using UnityEngine;
using TMPro;

/// <summary>
/// Host-driven drive-thru queue; each client spawns its own local car copy, and the host sends it
/// its car's position each frame.
/// </summary>
public class DriveThruManager : NetworkBehaviour
{
    [SerializeField]
    private GameObject OrdersText;

    [SerializeField]
    private GameObject SpaceCarWithCustomerPrefab;
    [SerializeField]
    private GameObject EntranceNode;
    [SerializeField]
    private GameObject MiddleNode;
    [SerializeField]
    private GameObject ExitNode;

    /// <summary>
    /// One opener, one to four picks from the item list, and one thank-you line are chosen at
    /// random and joined into the customer's lines.
    /// </summary>
    string[] ConversationStarters = new string[] { "Hi ill have the uh ", "Give me some ", "Im ordering the ", "Get me ", "Ill take the ", "Oi dickhead get me ", "HMMMMM ill take " };
    string[] PotentialOrders = new string[] { "Fries", "Cheeseburger", "Packet of spaceweed", "Milkshake", "Rocket fuel", "Giga Shake" };
    string[] OnRecievedSay = new string[] { "Thanks", "Cheers Bossman", "Ok", "Good shit", " ... ", "Nice", "Yum", "Tasty" };


    /// <summary>
    /// This is the Lerp factor, and it is reset to 0 at every node change and at every completed
    /// order.
    /// </summary>
    float MoveAmount = 0;
    GameObject CurrentCustomer;
    int CurrentNode = 0;
    bool OrderReceived = false;



    /// <summary>
    /// This is host-side only. Each peer instantiates the car without network spawning, so the host
    /// and every client each hold a separate local object.
    /// </summary>
    void NextCustomer()
    {
        CurrentNode = 0;
        UpdateCurrentNodeRpc(CurrentNode);
        CurrentCustomer = GameObject.Instantiate(SpaceCarWithCustomerPrefab);
        CurrentCustomer.transform.position = EntranceNode.transform.position;

        NextCustomerForRpc();
    }

    /// <summary>
    /// This mirrors the host's spawn on clients, so their position updates have a local car to
    /// move.
    /// </summary>
    [Rpc(SendTo.NotServer)]
    private void NextCustomerForRpc()
    {
        CurrentNode = 0;
        CurrentCustomer = GameObject.Instantiate(SpaceCarWithCustomerPrefab);
        CurrentCustomer.transform.position = EntranceNode.transform.position;
    }
    void RequestOrder()
    {
        OrderReceived = false;
        string OrderToSend = "";
        OrderToSend += ConversationStarters[Random.Range(0, ConversationStarters.Length)];
        // The integer Random.Range excludes its maximum, so 1 to 4 items are ordered. With 3 items
        // the text is the opener followed by "X And a Y And a Z".
        int orderAmt = Random.Range(1, 5);
        for (int i = 0; i < orderAmt; i++)
        {
            if (i > 0)
            {
                OrderToSend += " And a ";
            }
            OrderToSend += PotentialOrders[Random.Range(0, PotentialOrders.Length)];
        }
        
        print(OrderToSend);
        SetOrdersText(OrderToSend);
       
        ShowMessageRpc(OrderToSend);
    }

    void SetOrdersText(string text)
    {
        OrdersText.GetComponent<TMP_Text>().text = text;
    }
    [Rpc(SendTo.NotServer)]
    void DestroyCurrentCustomerRpc()
    {
        Destroy(CurrentCustomer);
    }

    [Rpc(SendTo.NotServer)]
    void UpdateCurrentNodeRpc(int Num)
    {
        CurrentNode = Num;
    }

    /// <summary>
    /// The null check lets updates that arrive before a client's car exists, or after it is
    /// destroyed, be ignored.
    /// </summary>
    [Rpc(SendTo.NotServer)]
    void UpdateCustomerPositionRpc(Vector3 Position)
    {
        if (CurrentCustomer != null)
        {
            CurrentCustomer.transform.position = Position;
        }
    }

    [Rpc(SendTo.NotServer)]
    void ShowMessageRpc(string Message)
    {
        print(Message);
        SetOrdersText(Message);
    }


    void CompleteOrder()
    {
        MoveAmount = 0;
        OrderReceived = true;

        string OrderToSend = "";
        OrderToSend += OnRecievedSay[Random.Range(0, OnRecievedSay.Length)];
        print(OrderToSend);
        SetOrdersText(OrderToSend);
        ShowMessageRpc(OrderToSend);
    }

  
    /// <summary>
    /// A client's G press is routed here, so completion always runs on the server, which then
    /// broadcasts the reply text.
    /// </summary>
    [Rpc(SendTo.Server)]
    void TellServerOrderCompletedRpc()
    {
        CompleteOrder();
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // G can be pressed by any peer; the host completes the order directly.
        if (Input.GetKeyDown(KeyCode.G))
        {
            if (NetworkManager.Singleton.IsHost)
            {
                CompleteOrder();
            }
            else
            {
                TellServerOrderCompletedRpc();
            }
        }

        if (NetworkManager.Singleton.IsHost)
        {
            if (MoveAmount <= 0)
            {
                MoveAmount = 0;
            }

            if (MoveAmount >= 1)
            {
                MoveAmount = 1;
            }

            if (CurrentCustomer != null)
            {
                // Each frame lerps from the current position rather than from a fixed start, so
                // the car eases in. At 60 fps the factor grows by about 0.00017 per frame,
                // reaching about 0.01 after one second.
                MoveAmount += Time.deltaTime * 0.01f;
                if (CurrentNode == 0)
                {
                    CurrentCustomer.transform.position = Vector3.Lerp(CurrentCustomer.transform.position, MiddleNode.transform.position, MoveAmount);

                    Vector3 DistanceBetween = CurrentCustomer.transform.position - (MiddleNode.transform.position);
                    // Arrival is accepted within 3 units, because an easing lerp approaches the
                    // target without reliably reaching it.
                    if (DistanceBetween.magnitude <= 3)
                    {
                        CurrentNode = 1;
                        UpdateCurrentNodeRpc(CurrentNode);
                        MoveAmount = 0;
                        RequestOrder();
                    }
                }

                if (OrderReceived)
                {
                    if (CurrentNode == 1)
                    {
                        CurrentCustomer.transform.position = Vector3.Lerp(CurrentCustomer.transform.position, ExitNode.transform.position, MoveAmount);
                        if ((CurrentCustomer.transform.position - (ExitNode.transform.position)).magnitude <= 3)
                        {
                            CurrentNode = 2;
                            UpdateCurrentNodeRpc(CurrentNode);
                            MoveAmount = 0;
                        }
                    }


                    if (CurrentNode == 2)
                    {
                        // The host destroys its own car, tells clients to destroy theirs, and
                        // spawns the next car in the same frame. The position sent below therefore
                        // belongs to the new car.
                        Destroy(CurrentCustomer);
                        DestroyCurrentCustomerRpc();
                        NextCustomer();
                    }
                }
                UpdateCustomerPositionRpc(CurrentCustomer.transform.position);
            }
            else
            {
                // This spawns a car whenever the host has none, which includes the first frame.
                NextCustomer();
            }
          
        }




    }
}
