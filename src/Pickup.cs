/*
 * A collectible that pays Taxicab its Amount on Pick and plays the AudioSource shared on its
 * parent, then floats up, fades and is destroyed after 0.6 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class Pickup : MonoBehaviour {
    public PickupTypes PickupType;

    public int Amount = 1;

    AudioSource _audio;
    Transform _tr;
    Material _material;
    static bool _audioLoaded = false;

    // Use this for initialization
    void Start () {
        _tr = transform;
        _material = GetComponent<MeshRenderer>().material;
        _audio = transform.parent.GetComponent<AudioSource>();
        // The flag is static, so only the first Pickup to start while it is clear plays the shared
        // sound muted, restoring volume one second later.
        if (!_audioLoaded) {
            _audioLoaded = true;
            _audio.volume = 0;
            _audio.Play();
            Invoke("BackVolume", 1f);
        }
    }

    void BackVolume() {
        _audio.volume = 1;
    }

    public void Pick() {
        Taxicab.Instance.ChangeMoney(Amount, true);

        if (!_audio.isPlaying) {
            _audio.pitch = 1;
            _audio.Play();
        }
        else if (_audio.time>0.05f && _audio.time<0.4f) {
            _audio.pitch += 0.06f;
            _audio.Play();
        }
        _tr.DOMoveY(_tr.position.y + 3, 0.6f).SetEase(Ease.OutSine);
        _material.DOFade(0, 0.6f);
        var sortedObject = _tr.parent.GetComponent<SortedObject>();
        if (sortedObject != null)
            _tr.Translate(0, 0, -2);
        Destroy(gameObject, 0.6f);
    }


}
