/*
 * Holds a path relative to Unity's persistent data folder, and strings convert to it implicitly.
 */
using System;
using UnityEngine;

namespace Pelraro.File {
    public class FilePath
    {
        public string path = "";
        public FilePath(string path){
            this.path = path;
        }

        public string getFullPath(){
            // Adds a slash only when the path lacks a leading one: "save/a" and "/save/a" both
            // resolve to persistentDataPath + "/save/a".
            if(path.IndexOf("/")!=0) return Application.persistentDataPath + "/" + path;
            else return Application.persistentDataPath + path;
        }

        public override string ToString(){
            return path;
        }

        public static implicit operator FilePath(string path){
            return new FilePath(path);
        }
    }
}
