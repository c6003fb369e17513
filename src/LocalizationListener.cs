/*
 * Base for components that re-apply localized text: Awake subscribes to language changes and
 * applies once, and OnDestroy unsubscribes.
 */
using UnityEngine;

public abstract class LocalizationListener : MonoBehaviour
{
    public virtual void Awake()
    {
        Language.OnLanguageChanged += SetLanguage;
        SetLanguage();
    }

    public virtual void OnDestroy()
    {
        Language.OnLanguageChanged -= SetLanguage;
    }

    protected abstract void SetLanguage();
}
