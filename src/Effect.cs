/*
 * Moves an attack projectile from a start point toward its target and passes the hit to the parent
 * CharacterInAction. Every time the object is enabled, it is reset to the start transform and its
 * speed is set from the distance. It deactivates itself on a hit or after two seconds.
 */
using UnityEngine;
using System;


/// <summary>
/// Class used by all attacks and skills in the game
/// </summary>
public class Effect : MonoBehaviour {

    public GameObject myTarget;
    public bool multipleAttack;
    Vector3 myPos;        

    public Vector3 direction;
    float speed;
    public Transform startTransform;   


    void Awake(){
        if (startTransform == null) {
            startTransform = this.transform.parent;
        }
    }

    void Start(){
        Initialize ();
    }

    void OnEnable()
    {
        Initialize ();
        this.CancelInvoke ("HideObject");
		this.Invoke ("HideObject", 2f);            
    }

	void FixedUpdate()
    {        
        if (myTarget != null && myTarget.activeInHierarchy) {
            // The projectile aims three units above the target while the target is active;
            // otherwise it keeps its last direction.
            direction = myTarget.transform.position + Vector3.up*3 - this.transform.position;
        }
        direction.Normalize ();
        transform.Translate (speed*direction*Time.deltaTime, Space.World);           
    }

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject == myTarget) {		
			gameObject.GetComponentInParent<CharacterInAction> ().AttackToMyEnemy (other.gameObject);
			HideObject ();
		} 
	}

    void HideObject()
    {
        gameObject.SetActive (false);
    }

	void Initialize()
    {
        this.transform.position = startTransform.position;
        if(multipleAttack)
           GetComponentInParent<CharacterInAction>().isTheMultipleAttackDone = false;
        
        direction = myTarget.transform.position - this.transform.position;
        // The speed is 1.5 times the starting distance. For example, 6 units apart gives speed 9,
        // which arrives in about two thirds of a second.
        speed = direction.magnitude * 1.5f;
    }
            
}
