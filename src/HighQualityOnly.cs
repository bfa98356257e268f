using UnityEngine;

/// <summary>
/// Keeps this object active only at quality values up to the threshold. Lower numbers mean richer
/// settings here.
/// </summary>
public class HighQualityOnly : MonoBehaviour {

    [SerializeField]
    private int _qualityThreshold = 0;

    private void Start()
    {
        // Subscribes before reading the current value so no change is missed. OnDestroy removes the
        // handler.
        QualityManager.sigQualityChanged += OnQualityChanged;
        if (QualityManager.Instance != null)
        {
            OnQualityChanged(QualityManager.Instance.Quality);
        }
    }

    private void OnDestroy()
    {
        QualityManager.sigQualityChanged -= OnQualityChanged;
    }

    private void OnQualityChanged(int quality)
    {
        gameObject.SetActive(quality <= _qualityThreshold);
    }
}
