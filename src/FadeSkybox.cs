/*
 * Swings the scene skybox's "_FadeRate" value between 0 and 1 every frame.
 */
using UnityEngine;

public class FadeSkybox : MonoBehaviour
{
    //一応マテリアルを複製しない（しても良いかも）
    Material skyBoxMat;
    float timer;
    void Start()
    {
        // スカイボックスマテリアルを取得
        skyBoxMat = RenderSettings.skybox;
        timer = 0f;
    }
    void Update()
    {
        timer += Time.deltaTime * 0.2f;
        // At 0.2 units per second, each rise or fall takes five seconds.
        float rate = Mathf.PingPong(timer, 1f);
        skyBoxMat.SetFloat("_FadeRate", rate);
    }
}
