/*
 * Serializable container that holds an array of MessageData records.
 */
using UnityEngine;
using System;

[Serializable]
public class MessageDatas
{
    public MessageData[] messageDataArray;
}
