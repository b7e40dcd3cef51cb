/*
 * Shows a channel's one-based global number on a label: group times channels per group, plus
 * index, plus one.
 */
using UnityEngine;
using Game.Context;
using Game.Extension;

public class ChannelGridItem : MonoExtension
{
    public UILabel channelLabel;
    public void SetChannel(int channelGroup, int index)
    {
        var channelNumber = channelGroup * Constant._Max_Channel_PerGroup + index + 1;
        GameLayerInterface.SetLabelText(channelLabel, channelNumber.ToString());
    }
}
