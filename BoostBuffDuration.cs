/*
 * Declares a premium item that adds nothing to the PremiumItem base.
 */
using UnityEngine;

public class BoostBuffDuration : PremiumItem {
}
