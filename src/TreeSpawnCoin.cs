/*
 * Every 20 seconds clones the coin template under this object, moves it to the tree's position,
 * shows it and calls its PopOut.
 */
using UnityEngine;

public class TreeSpawnCoin : MonoBehaviour {
    private const float TIME_PER_SPAWN = 20f;
    public RectTransform tree, coin;
    private float countSpawnCoinTime;
    void Start () {
        countSpawnCoinTime = TIME_PER_SPAWN;
    }
    void Update () {
        countSpawnCoinTime -= Time.deltaTime;
        // Time left below zero is dropped on reset; a remaining 0.01 with a 0.05 frame gives
        // -0.04, then exactly 20 again.
        if (countSpawnCoinTime <= 0) {
            countSpawnCoinTime = TIME_PER_SPAWN;
            RectTransform _coin = Instantiate(coin, Vector3.zero, Quaternion.identity);
            // The clone is parented without keeping its world position, so the position is set
            // afterwards.
            _coin.SetParent(gameObject.transform, false);
            _coin.gameObject.SetActive(true);
            _coin.position = tree.position;
            _coin.transform.localScale = Vector3.one;
            _coin.GetComponent<CoinSpawn>().PopOut();
        }
    }
}
