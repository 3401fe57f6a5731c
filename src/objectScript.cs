/*
 * A scrolling stage tile. On Start it names itself from the stage's dig counter, sets up
 * level-specific content (dig items, a plant or a man) and picks a random arrow direction, stored
 * in condition. Each oneMove call slides it 3 units left over 0.1 s while stage.isMove is set. The
 * fourth call on level 0 creates the dig items, and the fifth tags the tile "Dig". itemGet flings
 * the items out and then to a fixed point, adding to stage.itemCount for each one.
 */
using UnityEngine;
using System.Collections;

public class objectScript : publicAction
{
    public GameObject arrow;
    public int condition;

    int count;//床オブジェクトを二個見えるし、プレイヤーが消えたら移動とか、宝とかの処理をさせる用
    stageScript stage;
    robotScript robot;
    GameObject plant;
    GameObject handFront;
    GameObject man;
    /// <summary>
    /// Example: with itemLevel 3, itemCreate draws a count from 9 to 15 inclusive.
    /// </summary>
    int[] itemValue = { 0, 5, 9, 15, 27, 40, 54, 73 };//InTodigItem配列の要素に対応する、各要素の上限値
    GameObject[] item;
    bool isManMove;
    bool isItemMove;
    bool destroyBool;
    //描写オブジェクト以外
    public int invisibleItem;
    GameObject digItemPrefab;

    int itemGetCount;

    void Start() {
        stage = GameObject.FindWithTag("Stage").GetComponent<stageScript>();
        robot = GameObject.FindWithTag("Robot").GetComponent<robotScript>();

        // The name is taken before the increment, so the first tile is "0" and the next is "1".
        name = stage.digCount.ToString();
        stage.digCount++;
        if (stage.level > 0) moveBy(gameObject, 0f, 0.4f, 0f);

        if (stage.level == 0) digItemPrefab = Resources.Load<GameObject>("Prefabs/digItem");
        else if (stage.level == 1) {
            if (robot.count[1] + 5 > robot.count[0]) Destroy(gameObject);
            var plantPrefab = Resources.Load<GameObject>("Prefabs/plant");
            plant = Instantiate(plantPrefab);
            plant.transform.parent = transform;
            handFront = GameObject.FindWithTag("HandFront");
        }
        else if (stage.level == 2) {
            // Example: with count[2] = 0 and count[1] = 5, a man is spawned and the arrow is kept.
            if (robot.count[2] + 5 <= robot.count[1]) {
                man = Instantiate(Resources.Load<GameObject>("Prefabs/man"));
                man.transform.position = new Vector2(transform.position.x, -3.5f);
                isManMove = true;
            }
            else if (robot.count[2] + 5 > robot.count[0]) Destroy(gameObject);
            else Destroy(arrow);
        }
        // -11 is the same off-screen bound that Update uses.
        if (man != null)
            if (man.transform.position.x < -11f) Destroy(man);

        arrowSelect();
    }

    void itemCreate() {
        int itemIndex = stage.itemLevel;
        int showItemCount = itemIndex * 3;
        // Random.Range with int arguments excludes its upper bound, hence the +1. With itemLevel 2
        // this gives 5 to 9.
        int itemNumRandom = Random.Range(itemValue[itemIndex - 1], itemValue[itemIndex] + 1);
        int instanceCount = itemNumRandom < 25 ? itemNumRandom : 25;
        item = new GameObject[instanceCount];

        // Indices from 25 upward are only counted, because the array holds at most 25.
        for (int j = 0; j < itemNumRandom && itemNumRandom > 0; j++) {
            if (j >= 25) {
                invisibleItem++;
                continue;
            }
            item[j] = Instantiate(digItemPrefab);
            // x lies in [-0.5, 0.5] in steps of 0.01; y is fixed.
            item[j].transform.position = new Vector2(-0.5f + 1.0f * (Random.Range(0, 101) / 100.0f), -3.93f);

            // The sprite pool grows by three per itemLevel, so level 2 picks from the first six
            // sprites.
            item[j].GetComponent<SpriteRenderer>().sprite = stage.digItemSprite[Random.Range(0, showItemCount)];
            // colorArray holds RGB triples. A multiple of 3 from 0 to 24 selects one of nine
            // triples, and dividing by 1.3 darkens it (255 becomes 196). A duration of 0 applies
            // the colour at once.
            int randomColor = Random.Range(0, 9) * 3;
            coloration(item[j], Mathf.RoundToInt(stage.colorArray[randomColor] / 1.3f), Mathf.RoundToInt(stage.colorArray[randomColor + 1] / 1.3f),
                                                                                Mathf.RoundToInt(stage.colorArray[randomColor + 2] / 1.3f), 255, 0);
        }
    }

    void arrowSelect() {
        // Values of 3 and above all map to 270 degrees. condition keeps the index, not the angle.
        int rand = Random.Range(0, stage.arrowLength);
        float angle;
        switch (rand) {
            case 0:
                angle = 180;
                break;
            case 1:
                angle = 90;
                break;
            case 2:
                angle = 0;
                break;
            default:
                angle = 270;
                break;
        }
        condition = rand;

        rotateTo(arrow, angle, 0);
    }

    void Update()
    {
        // The plant follows the hand until plantPut clears handFront.
        if (handFront != null) plant.transform.position = handFront.transform.position;
        if (transform.position.x < -11) {
            destroyBool = true;
            if (item != null) {
                // Coroutines started by this component stop when it is destroyed. Keeping the tile
                // while any item survives lets itemDestroy finish and count every item.
                foreach (var itemObject in item) if (itemObject != null) destroyBool = false;
            }
            if (destroyBool) Destroy(gameObject);
        }
    }

    public void oneMove() {
        count++;
        // On levels other than 0 the fourth step does nothing extra.
        if (count == 4 && stage.level == 0) itemCreate();
        else if (count == 5) {
            gameObject.tag = "Dig";
            if (isManMove) isManMove = false;
        }
        StartCoroutine(oneMoveSetup());
    }
    private IEnumerator oneMoveSetup() {
        stage.isMove = true;
        moveBy(gameObject, -3.0f, 0f, 0.10f);
        // The man moves with the tile only until the fifth step clears isManMove.
        if (isManMove) moveBy(man, -3f, 0f, 0.10f);
        yield return new WaitForSeconds(0.10f);
        stage.isMove = false;
    }

    public void plantShow() {
        fadeSprite(plant, 0f, 1f, 0.05f);
    }
    public void plantPut() {
        handFront = null;
        plant.transform.position = new Vector2(
            transform.position.x + 0.25f,
            transform.position.y + 0.45f);
    }

    public void itemGet() {
        StartCoroutine(itemGetSetup());
    }
    private IEnumerator itemGetSetup() {
        if (item.Length <= 0) yield break;
        float range = -1.00f;
        // The spread widens above level 4. At level 5 range is about -1.33; at level 7 it is -2.
        if (stage.itemLevel >= 5) range = -1.0f - (stage.itemLevel - 4) / 3f;

        foreach(var itemObject in item) {
            // x = range - 2·range·r runs from range to -range, and y runs from -1 to 3. Example:
            // with range -1 and r = 0.5, x is 0.
            moveTo(itemObject, range + range * -2f * (Random.Range(0, 1001)) / 1000f
                , -1f + 4f * (Random.Range(0, 1001) / 1000f), 1f, false, stage.speedDownCurve);
            StartCoroutine(itemDestroy(itemObject));
            itemObject.tag = "getItem";
            // Launches are staggered by 0.04 s per item.
            yield return new WaitForSeconds(0.04f);
        }
        stage.itemCount += invisibleItem;
    }
    private IEnumerator itemDestroy(GameObject obj) {
        yield return new WaitForSeconds(1.0f);
        // After the 1 s fling, the item flies to (-5.12, 2) over 1 s and is destroyed.
        moveTo(obj, -5.12f, 2.0f, 1.0f, true);
        yield return new WaitForSeconds(1.00f);
        stage.itemCount++;
        stage.maneyText.text = stage.itemCount.ToString();
        robot.sePlay();
    }

    public void manGet() {
        man.tag = "GetMan";
        // A single upward impulse of 800 on the Rigidbody2D.
        man.GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, 800f));
    }
}
