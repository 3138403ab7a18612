/*
 * Drives the on-screen widget for one resource. It listens to two static events: hovering a choice
 * makes the widget blink when that choice adds or needs this resource, and a change to the
 * resource plays a short rising or falling animation. Subscriptions follow the component's enabled
 * state, so disabled widgets do not react.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class OneResourceController : MonoBehaviour
{
    [SerializeField]
    private string resourceName;

    [SerializeField]
    private Color risingColor;

    [SerializeField]
    private Color fallingColor;

    [SerializeField]
    private Animator animator;

    [SerializeField]
    private Image valueImage;

    [SerializeField]
    private Image arrowImage;

    [SerializeField]
    private Text displayValue;

    [SerializeField]
    private float risingAnimTimeout = 0.5f;

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps the static events from calling
        // into disabled or destroyed widgets.
        BoChoiceWindow.OnHover += OnChoiceHoverResource;
        BoResourcesManager.OnResourceModified += OnResourceModified;
    }

    private void OnDisable()
    {
        BoChoiceWindow.OnHover -= OnChoiceHoverResource;
        BoResourcesManager.OnResourceModified -= OnResourceModified;
    }

    /// <summary>
    /// The stat name match here is case-sensitive. A hover over a choice that does not involve this
    /// resource leaves any current blink as it is; only hover end or null properties clear it.
    /// </summary>
    private void OnChoiceHoverResource(bool hover, BoChoiceProperties choiceProperties)
    {
        if (hover && choiceProperties is not null)
        {
            var hoveredStats = choiceProperties.AddsResources.Concat(choiceProperties.RequiredResources);
            bool shouldBlink = hoveredStats.Any(x => x == resourceName);

            if (shouldBlink)
            {
                animator.SetBool("blink", true);
            }
        }
        else
        {
            animator.SetBool("blink", false);
        }
    }

    /// <summary>
    /// The name match here ignores case. An amount of zero runs the falling animation.
    /// </summary>
    private void OnResourceModified(string resourceName, int amount)
    {
        if (this.resourceName.ToLower() == resourceName.ToLower())
        {
            StartCoroutine(TimeoutRisingAnimation(amount > 0));
        }
    }

    /// <summary>
    /// Colours and arrow are shown for risingAnimTimeout seconds, then reset to black. Calls that
    /// overlap each start their own coroutine.
    /// </summary>
    private IEnumerator TimeoutRisingAnimation(bool rising)
    {
        var activeColor = rising ? risingColor : fallingColor;

        valueImage.color = activeColor;
        arrowImage.color = activeColor;
        displayValue.color = activeColor;
        animator.SetBool("rising", rising);
        animator.SetBool("showArrow", true);

        yield return new WaitForSeconds(risingAnimTimeout);

        animator.SetBool("rising", !rising);
        animator.SetBool("showArrow", false);
        valueImage.color = Color.black;
        arrowImage.color = Color.black;
        displayValue.color = Color.black;
    }
}
