/*
 * Editor marker for a burn point that uses CreatorItem's slot lookup and adds nothing of its own.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class CreatorBurnPoint : CreatorItem
    {

    }
}
