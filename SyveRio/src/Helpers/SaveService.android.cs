/*
 * Declares the Android SaveService, whose SaveAndView takes a file name, content type and stream
 * and returns without using them.
 */
using System;
using System.IO;
using Android.Content;
using Android.OS;
using Android.Provider;
using Microsoft.Maui.Controls;
using SyveRio.ViewModels;
using SyveRio.Helpers;
using Android.Net;
using static Android.Provider.Settings;
using Android.App;

namespace SyveRio.Helpers
{
    public class SaveService
    {

        public void SaveAndView(string filename, String contentType, MemoryStream stream)
        {


        }
    }


}
