/*
 * Waits briefly, unloads unused assets, then spawns and configures the loading overlay for the
 * scene named in UnlockManager.loadingScenes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingPageManager : MonoBehaviour
{
    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.1f);
        Resources.UnloadUnusedAssets();
        GameObject pre = Instantiate(Resources.Load<GameObject>("HUGS1006/Loading3"));
        Loading3 loading = pre.GetComponent<Loading3>();
        loading.delay = 0.25f;
        loading.isAutoLoad = true;
        loading.nextScene = UnlockManager.loadingScenes;
        // Started on the overlay, which outlives this scene, so the coroutine keeps running after
        // LoadingPage is unloaded.
        loading.StartCoroutine(loading.ShowLoading());
    }
}
