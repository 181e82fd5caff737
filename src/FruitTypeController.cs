using UnityEngine;
using SelbeRio.Events;
using UnityEngine.Events;
using SelbeRio;

public class FruitTypeController : MonoBehaviour
{
    // Raised with the name of this fruit when it is sliced
    public UnityAction<string> FruitSliced;

    // One entry per fruit type, each holding its full fruit, its halves and its puff effect
    public FruitController[] fruits;

    // splitForce is the force to eject half fruit
    public float splitForce = 800;

    // destroyTimeAfterSlice is to destroy the fruit after X seconds
    public float destroyTimeAfterSlice = 5;

    /// <summary>
    /// Indexes fruits; it must match the sprite sequence's current index, so fruits needs an entry
    /// for every sprite in that sequence.
    /// </summary>
    private int selectedFruitIndex;

    private MouseEventSystem thisMouseEventSystem;
    private Rigidbody2D thisRigidbody2D;
    private Transform thisTransform;
    private bool isEnd;
    private bool canClick = true;

    // Start is called before the first frame update
    void Start()
    {
        // Needed because slicing reacts to the pointer entering the fruit, not to a press.
        MouseEventProccessor.Instance.captureMouseMouveEvents = true;
        thisTransform = transform;
        thisRigidbody2D = gameObject.GetComponent<Rigidbody2D>();

        thisMouseEventSystem = gameObject.GetOrAddComponent<MouseEventSystem>();
        // Unsubscribed again on the first slice, so a fruit can only be sliced once.
        thisMouseEventSystem.MouseEvent += FruitClicked;

        // Get the selected fruit type index by Sprite Sequence
        selectedFruitIndex = (int)gameObject.GetComponent<SelbeRio.Visual.SimpleSpriteSequence>().CurrentSpriteIndex;
    }

    private void FruitClicked(GameObject target, MouseEventType type)
    {
        if(type == MouseEventType.ENTER && canClick)
        {
            // Remove listener after slice
            thisMouseEventSystem.MouseEvent -= FruitClicked;

            // Deactivate Rigidbody2D of the full fruit so the movement of the
            // half of the sliced fruit will be independent
            thisRigidbody2D.simulated = false;

            // Deactivate the full fruit and activate its child 'puff' 
            fruits[selectedFruitIndex].fullFruit.SetActive(false);
            // The puff effect and halves are switched on in the same step as the full fruit is
            // hidden, so the fruit never vanishes with nothing shown in its place.
            fruits[selectedFruitIndex].puffEffect.SetActive(true);

            // Get all half of the fruits and activate them
            foreach(GameObject half in fruits[selectedFruitIndex].halfFruits)
            {
                // Activate Game Objects
                half.SetActive(true);

                // Get Their Rigidbody2D
                Rigidbody2D rigidbody = half.GetComponent<Rigidbody2D>();
                // Activate the rigidbody so they fall
                rigidbody.simulated = true;

                // Give random force to sliced fruits
                rigidbody.AddForce(new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * splitForce);
            }

            // End the game
            isEnd = true;

            // Broadcast that the fruit is being sliced!
            if (FruitSliced != null)
            {
                // Listeners receive the GameObject name, so renaming fruit objects changes what
                // they get.
                FruitSliced.Invoke(gameObject.name);
            }
            
            // Destroy the fruit after x seconds
            Invoke("DestroyFruit", destroyTimeAfterSlice);
        }
    }

    // Destroy the fruit after x seconds
    private void DestroyFruit()
    {
        // Every way out of a fruit's life ends here, either by the timed Invoke after a slice or
        // by falling below the cutoff.
        Object.Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        // Exit if is End
        if (isEnd)
            return;

        // Destroy the fruit if the Y position is less than -20, 
        // meaning it fell so far out of the surface area
        if (thisTransform.position.y < -20)
        {
            // Set before destroying so Update does not run this branch again on a later frame
            // before the object is gone.
            isEnd = true;
            DestroyFruit();
        }
    }
}
