/*
 * Appends text lines to one log file whose directory and name are set by Init, which creates the
 * directory and writes a start banner. ErrorCallback matches Unity's log callback signature and
 * keeps only exceptions, errors and asserts. Init must be called before Write, since the full path
 * is empty until then.
 */
using System;

using UnityEngine;

using Game.Extension;
using Game.Extension.Utils;
using System.IO;

/// <summary>
/// 本地游戏日志
/// </summary>
public sealed class Logger : MonoExtension
{
    private string rootPath = string.Empty;                     //日志目录
    private string fileName = string.Empty;                     //日志文件名
    private string fullPath = string.Empty;                     //日志文件完整路径

    public void Init(string path, string file)
    {
        rootPath = path;
        fileName = file;

        fullPath = rootPath + fileName;

        try
        {
            // If creating the directory fails, the error is logged and Init continues, so the
            // banner writes below target a directory that may not exist.
            if (!Directory.Exists(rootPath)) Directory.CreateDirectory(rootPath);
        }
        catch (Exception e)
        {
            Debug.LogError("# " + e.Message);
        }
        Write("\n---------------------------------------------------");
        Write("## Start  " + GeneralUtils.GetNowTime());
        Write("---------------------------------------------------\n");
        Debug.Log("## Create log : " + fullPath);
    }

    public void ErrorCallback(string logString, string stackTrace, LogType type) //自定义的日志记录
    {
        if (type == LogType.Exception || type == LogType.Error || type == LogType.Assert)
        {
            // A sample entry has the form "<Error> time", then a Message line and a Trace line.
            string content = string.Format("<{0}> {1} \nMessage: {2}\nTrace: {3}", type, GeneralUtils.GetNowTime(), logString, stackTrace);
            Write(content);
        }
    }

    public void Write(string content)
    {
        // Null or empty text is skipped, so no empty lines reach the file.
        if (string.IsNullOrEmpty(content)) return;
        GeneralUtils.Write(this.fullPath, content);
    }
}
