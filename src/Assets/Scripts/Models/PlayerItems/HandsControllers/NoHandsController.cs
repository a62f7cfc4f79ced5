/*
 * Hands with no triggers, so SetAnimation does nothing.
 */
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.HandsControllers
{
    public class NoHandsController : BaseHandsController
    {
    }
}
