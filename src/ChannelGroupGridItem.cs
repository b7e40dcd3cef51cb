/*
 * Labels a channel group with its one-based channel range, written as "start~end".
 */
using UnityEngine;
using Game.Context;
using Game.Extension;

public class ChannelGroupGridItem : MonoExtension 
{
    public UILabel channelGroupLabel;
    public void SetChannelGroup(int channelGroup)
    {
        var start = channelGroup * Constant._Max_Channel_PerGroup + 1;
        var end = (channelGroup + 1) * Constant._Max_Channel_PerGroup;
        // The last group may be partial, so its end is capped at the total channel count.
        end = Mathf.Min(end, Constant._Max_Channels);
        GameLayerInterface.SetLabelText(channelGroupLabel, string.Format("{0}~{1}", start, end));
    }
}
