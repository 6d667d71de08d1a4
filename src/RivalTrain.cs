/*
 * Drives a rival train along the z axis beside the player's train. In the Rivalry state,
 * FixedUpdate makes its position oscillate with the distance the player has covered. The
 * BetweenStations event then switches it once to Ahead or Concede, where it moves forward or
 * backward at a rate based on the player's maximum relative speed. Init resets it before a race,
 * and Subscribe and UnSubscribe attach and detach the event handler.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class RivalTrain : MonoBehaviour {

    [Inject]
    TrainController trainController;
    [Inject]
    WorldController worldController;
    Rigidbody rb;
    [SerializeField] float rivalryFactor = 1.5f;
    [SerializeField] float LengthOfRivalry = 12f;

    [SerializeField] bool succumbed;
    [SerializeField] bool Move;
    [SerializeField] bool align;
    [SerializeField] State currentState;

    public List<Rigidbody> wheels;
    float halfDistanceBeetweenStations;
    float movedTime;
    float speed = 10f;

    public enum State {
        Rivalry,
        Concede,
        Ahead
    }
    void Start() {
        rb = GetComponent<Rigidbody>();
        wheels = GetComponentsInChildren<Rigidbody>().ToList();
        // GetComponentsInChildren includes the train's own body, so it is removed to leave only
        // the child wheels.
        wheels.Remove(rb);
        Moving();
    }

   

    void FixedUpdate() {
        if(currentState == State.Rivalry) {
            Moving();
        }
        else if(currentState == State.Ahead) {
            Ahead();
        }
        else if (currentState == State.Concede) {
            Concede();
        }
        WheelRotation();
    }

    void WheelRotation() {

    }

    void Concede() {
        float rigidbodyZ = rb.position.z - trainController.GetMaxSpeedRelative() * Time.deltaTime ;
        Vector3 concede = new Vector3(rb.position.x, rb.position.y, rigidbodyZ);
        rb.MovePosition(concede);
    }

    void Ahead() {
        float rigidbodyZ = rb.position.z + trainController.GetMaxSpeedRelative() * Time.deltaTime *1.5f;
        Vector3 succeed = new Vector3(rb.position.x, rb.position.y, rigidbodyZ);
        rb.MovePosition(succeed);
    }
    void Moving() {
        float currentSpeed = trainController.GetCurrentSpeed();
        if (currentSpeed > 0) {
            // Time advances only while the player moves, so the rival holds still when the player
            // stops.
            movedTime += currentSpeed * Time.deltaTime;
            // PingPong over 12 minus 12/1.5 keeps z between -8 and 4. For example, at movedTime 15
            // PingPong gives 9 and z is 1.
            var rigidbodyZ = Mathf.PingPong(movedTime, LengthOfRivalry) - LengthOfRivalry / rivalryFactor;
            Vector3 change = new Vector3(rb.position.x, rb.position.y, rigidbodyZ);
            rb.MovePosition(change);
        }
    }
    public void Init()
    {
        currentState = State.Rivalry;
        Vector3 rivalStartPosition = transform.position;
        rivalStartPosition.z = -14;
        transform.position = rivalStartPosition;
        movedTime = 0;
    }
    public void UnSubscribe(){
        trainController.BetweenStations -= CheckProgress;
    }
    internal void Subscribe() {
        Debug.Log("Subscribe Train Rival");
        trainController.BetweenStations += CheckProgress;
    }

    void CheckProgress(int stationsArrived, int stationsNotPassed, int stationsAtWay) {
        if (currentState == State.Ahead || currentState == State.Concede) {
            return;
        }
        else {
            // The choice is made only at the second-to-last station. With 5 stations on the way
            // and 4 arrived, 5 not passed means Concede and anything else means Ahead. The early
            // return keeps the choice fixed afterwards.
            if (stationsArrived == stationsAtWay - 1) {
                bool win = stationsNotPassed - 1 == stationsArrived;
                currentState = win ? State.Concede : State.Ahead;
            }
        }
    }
}
