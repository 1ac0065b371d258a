/*
 * Acts as a scene-wide helper singleton. Awake stores the instance in the static tools field, then
 * loads JSON config tables, three sprite atlases and every clip named in voicePool from Resources,
 * so later calls can look them up by key. The other methods use these caches: playAudio reads
 * audioLoad, getLocalString reads localConfig, and goGuide walks guideConfig step by step. Dialogs
 * and tutorial steps pause the game through changeTimeScale, a shared counter that keeps
 * Time.timeScale at 0 while any pause is open, so each pause must be matched by one release. It
 * also provides object pools kept as parallel lists, UI spawning helpers, a fade transition,
 * shuffles, a reflection copy and a week check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using System;
using Newtonsoft.Json;
using System.Reflection;
using UnityEngine.U2D;

public class Tools : MonoBehaviour
{
    /// <summary>
    /// Each name is both the file under Resources/voice and the key in audioLoad. Names must be
    /// unique, because Dictionary.Add throws on a duplicate key.
    /// </summary>
    public static string[] voicePool = { "bgm", "bossBgm","click", "damage", "burn", "enemyDie", "gold", "hitWall", "selfHurt", "showBuff", "addWall", "energy", "hit", "shot", "boom", "recover", "magicDamage", "addBuff", "gas", "dieBall", "light", "dizzy", "ice", "lazer", "fire", "breakWall", "breakArmor","win","loss" };
    /// <summary>
    /// Set in Awake, so other scripts can only reach these helpers after this component has woken.
    /// </summary>
    public static Tools tools;
    public delegate void DelegateDone();

    /// <summary>
    /// Selects the column that getLocalString reads. "sch", "tch", "en" and "jp" are matched, and
    /// any other value falls back to "en".
    /// </summary>
    public string language = "sch";
    public startGame sg;
    public Dictionary<string, localMeta> localConfig = new Dictionary<string, localMeta>();//存储配表缓存数据
    public Dictionary<int, enemyMeta> enemyConfig = new Dictionary<int, enemyMeta>();//存储配表缓存数据
    public Dictionary<int, playerMeta> playerConfig = new Dictionary<int, playerMeta>();//存储配表缓存数据
    public Dictionary<int, guideMeta> guideConfig = new Dictionary<int, guideMeta>();//存储配表缓存数据
    public int[] randGoodsPool;
    public int[] randStatePool;
    public int[] randWorryPool;
    public int[] randToyPool;
    public int[] randCommonEnemyPool;
    public int[] randBossEnemyPool;
    public int[] randSkillPool;
    //----------------------------读表区
    public SpriteAtlas cardImage;
    public SpriteAtlas buildImage;
    public SpriteAtlas qitaImage;
    public SpriteAtlas faceImage;
    public SpriteAtlas weaponImage;
    public SpriteAtlas skillImage;
    public SpriteAtlas eventImage;
    public SpriteAtlas uiImage;
    public SpriteAtlas buffImage;
    public GameObject black;
    public GameObject guideNode;
    public GameObject guideLight;
    public GameObject guideButton;
    public GameObject guideTalkNode;
    public Text guideTalkText;
    public Text guideTalkButtonText;
    public GameObject guideTalkButton;
    
    /// <summary>
    /// Maps each voicePool name to its clip. Filled once by loadAllAudio.
    /// </summary>
    public Dictionary<string,AudioClip> audioLoad = new Dictionary<string, AudioClip>();
    
    /// <summary>
    /// Counts open pause requests. Time.timeScale stays 0 while this is above zero.
    /// </summary>
    public int timeScaleCount = 0;
    private void Awake()
    {
        // The instance is assigned before loading, so code run during loading that uses tools
        // already finds it. The JSON tables load first, ahead of anything that reads config.
        tools = this;
        loadAllJson();
        loadAllSprite();
        loadAllAudio();
    }
    TextAsset getJsonFile(string path)
    {
        // Gives null if no TextAsset exists at the path, and loadAllJson would then throw when it
        // reads .text.
        return Resources.Load(path) as TextAsset;
    }
    public void loadAllSprite()
    {
        uiImage = Resources.Load("image/ui/ui") as SpriteAtlas;
        buffImage = Resources.Load("image/buff/buff") as SpriteAtlas;
        cardImage = Resources.Load("image/card/card") as SpriteAtlas;
    }
    public void loadAllJson()
    {
        // Each call replaces the whole dictionary. The JSON keys become the dictionary keys, which
        // are strings for localConfig and ints for the other tables.
        localConfig = JsonConvert.DeserializeObject<Dictionary<string, localMeta>>(getJsonFile("config/local").text);//读表	
        enemyConfig = JsonConvert.DeserializeObject<Dictionary<int, enemyMeta>>(getJsonFile("config/enemy").text);//读表	
        playerConfig = JsonConvert.DeserializeObject<Dictionary<int, playerMeta>>(getJsonFile("config/player").text);//读表	
        guideConfig = JsonConvert.DeserializeObject<Dictionary<int, guideMeta>>(getJsonFile("config/guide").text);//读表	
    }
    public void loadAllAudio()
    {
        for (int i = 0; i < voicePool.Length; i++)
        {
            AudioClip audio = Resources.Load("voice/" + voicePool[i]) as AudioClip;
            // If a clip is missing, null is stored under its name, and playAudio then fails when
            // it reads clip.length.
            audioLoad.Add(voicePool[i], audio);
        }
    }
    public AudioSource playAudio(string key,bool isBgm = false,float volume = 1f)
    {
        // Each call adds a new AudioSource to this GameObject. Several sounds can therefore
        // overlap instead of cutting each other off.
        AudioSource audio=gameObject.AddComponent<AudioSource>();
        audio.clip = audioLoad[key];
        audio.loop = isBgm;
        if (isBgm)
        {
            // Background music loops and is never destroyed here. The caller owns the returned
            // source and must stop or destroy it.
            audio.volume = volume * sg.bgmVolume;
        }
        else
        {
            audio.volume = volume * sg.sfxVolume;
            // A one-shot sound removes its own component once the clip length has passed. For
            // example, a 0.3 s clip is destroyed 0.3 s after it starts.
            Destroy(audio, audio.clip.length);
        }
        audio.Play();
        return audio;
    }
    public GameObject loadPrefab(string path)//加载预制体
    {
        return (GameObject)Resources.Load("prefab/" + path);
    }
    /// <summary>
    /// Linear search that returns the position of the first match, or -1 if no match is found or
    /// the array is empty.
    /// </summary>
    public int getIndex(int num, int[] arr)
    {
        for (int i = 0; i < arr.Length; i++)
        {
            if (num == arr[i])
            {
                return i;
            }
        }
        return -1;
    }
    #region 替换文本
    /// <summary>
    /// Each key is replaced at every occurrence. num must be at least as long as key.
    /// </summary>
    public string changeString(string ori, string[] key, string[] num)
    {
        for (int i = 0; i < key.Length; i++)
        {
            // Splitting on the key and joining with the replacement swaps every occurrence at
            // once. For example, "a{0}b{0}" with key "{0}" and value "1" splits into ["a","b",""]
            // and joins to "a1b1".
            string[] temp = ori.Split(new[] { key[i] }, StringSplitOptions.None);
            if (temp.Length > 1)
            {
                ori = string.Join(num[i], temp);
            }
            else
            {
                // With no match, Split gives back the whole string as its only element, so ori is
                // left unchanged.
                ori = temp[0];
            }
        }
        return ori;
    }
    #endregion
    public List<T> RandomSortList<T>(List<T> ListT)
    {
        System.Random random = new System.Random();
        List<T> newList = new List<T>();
        foreach (T item in ListT)
        {
            // Each item is put at a random position from 0 to the current count, which gives a
            // shuffled copy and leaves the input list untouched. A new System.Random is made on
            // each call.
            newList.Insert(random.Next(newList.Count + 1), item);
        }
        return newList;
    }

    public GameObject setAObject(GameObject prefab, Transform parent, Vector2 pos)
    {
        GameObject node = Instantiate(prefab);
        // Passing false keeps the prefab's local layout instead of its world position. The prefab
        // must have a RectTransform, or the next line throws.
        node.transform.SetParent(parent, false);
        node.GetComponent<RectTransform>().anchoredPosition = pos;
        return node;
    }
    public void loadBlack(DelegateDone callback)
    {
        // Fades in for 0.5 s, runs the callback while the screen is black, waits 0.5 s, unloads
        // unused assets, then fades out for 0.5 s. WaitForSeconds and the tweens run on scaled
        // time, so these steps wait while changeTimeScale holds the game paused.
        black.SetActive(true);
        black.GetComponent<Image>().DOFade(1, 0.5f);
        StartCoroutine(wait());
        IEnumerator wait()
        {
            yield return new WaitForSeconds(0.5f);
            callback();
            yield return new WaitForSeconds(0.5f);
            Resources.UnloadUnusedAssets();
            black.GetComponent<Image>().DOFade(0, 0.5f);
            yield return new WaitForSeconds(0.5f);
            black.SetActive(false);
        }
    }
    /// <summary>
    /// Reflection copy of public fields, settable public properties and a list's items. The target
    /// type needs a parameterless constructor, or Activator throws. Cyclic references recurse without
    /// end.
    /// </summary>
    public object CopyOjbect(object obj)
    {
        if (obj == null)
            return null;
        object targetDeepCopyObj;
        Type targetType = obj.GetType();
        //值类型  
        if (targetType.IsValueType == true)
        {
            // A value type arrives already boxed, so returning it as is gives an independent copy.
            targetDeepCopyObj = obj;
        }
        //引用类型   
        else
        {
            targetDeepCopyObj = Activator.CreateInstance(targetType);   //创建引用对象   
            MemberInfo[] memberCollection = obj.GetType().GetMembers();

            foreach (MemberInfo member in memberCollection)
            {
                if (member.MemberType == MemberTypes.Field)
                {
                    FieldInfo field = (FieldInfo)member;
                    object fieldValue = field.GetValue(obj);
                    // Strings are ICloneable, so they take this branch. Other reference types are
                    // copied by calling this method again.
                    if (fieldValue is ICloneable)
                    {
                        field.SetValue(targetDeepCopyObj, (fieldValue as ICloneable).Clone());
                    }
                    else
                    {
                        field.SetValue(targetDeepCopyObj, CopyOjbect(fieldValue));
                    }

                }
                else if (member.MemberType == MemberTypes.Property)
                {
                    PropertyInfo myProperty = (PropertyInfo)member;
                    MethodInfo info = myProperty.GetSetMethod(false);
                    // Indexers are skipped; a list's items are copied below.
                    if (info != null && myProperty.GetIndexParameters().Length == 0)
                    {
                        try
                        {
                            // Any getter or setter exception is swallowed, so that property is
                            // simply left at the value the new instance's constructor set.
                            object propertyValue = myProperty.GetValue(obj, null);
                            if (propertyValue is ICloneable)
                            {
                                myProperty.SetValue(targetDeepCopyObj, (propertyValue as ICloneable).Clone(), null);
                            }
                            else
                            {
                                myProperty.SetValue(targetDeepCopyObj, CopyOjbect(propertyValue), null);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            // Members are copied first, then the items are appended. For a List<int>, Capacity is
            // copied as a property, Count is skipped because it has no setter, and then each
            // element is added.
            if (obj is IList)
            {
                foreach (object item in (IList)obj)
                {
                    ((IList)targetDeepCopyObj).Add(item is ICloneable ? (item as ICloneable).Clone() : CopyOjbect(item));
                }
            }
        }
        return targetDeepCopyObj;
    }

    public GameObject setADialog(Transform t, string des, string[] answer, dialogCallback[] callback,bool cYes)
    {
        // Opens one pause request. The "no" button always closes it. The "yes" button closes it
        // only when cYes is true, so otherwise the caller must destroy the dialog and call
        // changeTimeScale(false). The prefab needs children named des, yes and no, and answer and
        // callback each need at least two entries.
        tools.changeTimeScale(true);
        GameObject node = setAObject(loadPrefab("ask"), t, new Vector2(0, 0));
        node.transform.Find("des").GetComponent<Text>().text = des;
        node.transform.Find("yes").GetComponentInChildren<Text>().text = answer[0];
        node.transform.Find("no").GetComponentInChildren<Text>().text = answer[1];
        node.transform.Find("yes").GetComponent<Button>().onClick.AddListener(() =>
        {
            tools.playAudio("click", false, 1);
            callback[0]();
            if (cYes)
            {
                Destroy(node);
                tools.changeTimeScale(false);
            }
        });
        node.transform.Find("no").GetComponent<Button>().onClick.AddListener(() =>
        {
            tools.playAudio("click", false, 1);
            callback[1]();
            tools.changeTimeScale(false);
            Destroy(node);
        });
        return node;
    }
    public delegate void dialogCallback();
    /// <summary>
    /// 显示文本提示
    /// </summary>
    /// <param name="s"></param>
    /// <param name="father"></param>
    public void showTips(string s, Transform father)
    {
        // Shown 200 units above the parent's anchor, held for 1 s, faded out over 1 s, then
        // destroyed. The prefab needs a CanvasGroup.
        GameObject node = setAObject(loadPrefab("tips"), father, new Vector2(0, 200));
        node.GetComponentInChildren<Text>().text = s;
        StartCoroutine(delect());
        IEnumerator delect()
        {
            yield return new WaitForSeconds(1);
            node.GetComponent<CanvasGroup>().DOFade(0, 1);
            yield return new WaitForSeconds(1);
            Destroy(node);
        }
    }

    /// <summary>
    /// Shows one tutorial step from guideConfig and pauses the game. The highlight (guideLight) and
    /// the clickable area (guideButton) are placed together. Either the highlighted area or the
    /// talk button advances to the step's next entry.
    /// </summary>
    public void goGuide(int guideNum)
    {
        guideNode.SetActive(true);
        changeTimeScale(true);
        // Listeners are cleared because goGuide calls itself for each next step on the same
        // buttons. Without this, goNext handlers from earlier steps would pile up and fire
        // together.
        guideButton.GetComponent<Button>().onClick.RemoveAllListeners();
        guideTalkButton.GetComponent<Button>().onClick.RemoveAllListeners();
        if (guideConfig[guideNum].attachUI!="")
        {
            // attachUI is a path below this Tools transform. The step's pos and size are added to
            // that element's world position and sizeDelta, so the highlight follows the element.
            Transform attach = transform.Find(guideConfig[guideNum].attachUI);
            guideLight.transform.position = guideButton.transform.position = new Vector2(attach.position.x + guideConfig[guideNum].pos[0], attach.position.y + guideConfig[guideNum].pos[1]);

            guideLight.GetComponent<RectTransform>().sizeDelta = guideButton.GetComponent<RectTransform>().sizeDelta = new Vector2(attach.GetComponent<RectTransform>().sizeDelta.x + guideConfig[guideNum].size[0], attach.GetComponent<RectTransform>().sizeDelta.y + guideConfig[guideNum].size[1]);
            guideLight.GetComponent<RectTransform>().rotation = guideButton.GetComponent<RectTransform>().rotation = attach.GetComponent<RectTransform>().rotation;
            if (guideNum==5)
            Debug.Log("Screen.width:"+attach.position.y.ToString()+ "     guideConfig[guideNum].talkPos[1]*(Screen.width/720):"+ (guideConfig[guideNum].talkPos[1] * (Screen.width/ 720f)).ToString());
            // Only the talk bubble offset is scaled by screen width against a 720 reference. For
            // example, at width 1440 the factor is 2, so talkPos (0, 100) puts the bubble 200
            // units above the element.
            guideTalkNode.transform.position = new Vector2(attach.position.x + guideConfig[guideNum].talkPos[0] * ((float)Screen.width / 720), attach.position.y + guideConfig[guideNum].talkPos[1] * ((float)Screen.width / 720));
            if (guideConfig[guideNum].talkButtonText == "")
            {
                // With no talk button text, the highlighted area itself advances the guide.
                guideButton.GetComponent<Button>().onClick.AddListener(goNext);
            }
        }
        else
        {
            // With no attached element, pos, size and talkPos are used directly as anchored
            // values, and the rotation is reset.
            guideLight.GetComponent<RectTransform>().anchoredPosition = guideButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(guideConfig[guideNum].pos[0], guideConfig[guideNum].pos[1]);
            guideLight.GetComponent<RectTransform>().sizeDelta = guideButton.GetComponent<RectTransform>().sizeDelta = new Vector2(guideConfig[guideNum].size[0], guideConfig[guideNum].size[1]);
            guideLight.GetComponent<RectTransform>().rotation = guideButton.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, 0);
            guideTalkNode.GetComponent<RectTransform>().anchoredPosition = new Vector2(guideConfig[guideNum].talkPos[0], guideConfig[guideNum].talkPos[1]);
        }
        guideTalkText.text = guideConfig[guideNum].dialog;
        if (guideConfig[guideNum].talkButtonText != "")
        {
            guideTalkButton.SetActive(true);
            guideTalkButtonText.text = guideConfig[guideNum].talkButtonText;
            guideTalkButton.GetComponent<Button>().onClick.AddListener(goNext);
        }
        else
        {
            guideTalkButton.SetActive(false);
        }
        // Captures the guideNum of this call. It runs the step's effect, opens the next step, then
        // releases one pause. Because each goGuide call adds one pause, exactly one stays open
        // while a guide is shown: step 1 raises the count to 1, moving to step 2 raises it to 2
        // and then back to 1, and ending at next == -1 brings it to 0.
        void goNext()
        {
            tools.playAudio("click", false, 1);
            if (guideConfig[guideNum].effect != "")
            {
                // Effect names with no matching case do nothing. The step* cases update
                // sg.guideStep in memory and save it through ES3, so progress survives a restart.
                switch (guideConfig[guideNum].effect)
                {
                    case "start":
                        sg.initGame();
                        break;
                    case "closeEnemyBuff":
                        sg.mg.closeEnemyGetBuff();
                        break;
                    case "chooseSkill":
                        sg.mg.chooseSkillFunction(0);
                        sg.mg.chooseN();
                        break;
                    case "closeBigEnemy":
                        sg.mg.closeEnemyMessage();
                        break;
                    case "step1":
                        sg.guideStep = 1;
                        ES3.Save("guideStep", 1, sg.settings);
                        break;
                    case "step2":
                        sg.guideStep = 2;
                        ES3.Save("guideStep", 2, sg.settings);
                        sg.missionButton.interactable = true;
                        break;
                    case "mission":
                        sg.openMission();
                        break;
                    case "step3":
                        sg.guideStep = 3;
                        ES3.Save("guideStep", 3, sg.settings);
                        break;

                }
            }
            if (guideConfig[guideNum].next != -1)
            {
                goGuide(guideConfig[guideNum].next);
            }
            else
            {
                guideNode.SetActive(false);
            }
            changeTimeScale(false);
        }
    }
    #region 随机数
    /// <summary>
    /// Picks count entries from distinct positions, without repeating a position. For example, nums
    /// {5,6,7} with count 2 starts with positions [0,1,2], and the loop runs while more than 1
    /// position remains, so two picks are made. Equal values stored at different positions can both
    /// appear. If count is larger than the array, it logs an error and returns null.
    /// </summary>
    public int[] MyRandom(int[] nums, int count)
    {
        if (count > nums.Length)
        {
            Debug.LogError("要取的个数大于数组长度！");//需要保证count<=nums.Length，只能取出所有的数字，不能取重复数字
            return null;
        }
        int[] result = new int[count];
        List<int> tempList = new List<int>();//用来存放一个数字是否被取过
        for (int i = 0; i < nums.Length; i++)
        {
            tempList.Add(i);//初始化
        }
        int temp;
        int resultIndex = 0;
        while (tempList.Count > nums.Length - count)
        {
            temp = UnityEngine.Random.Range(0, tempList.Count);
            result[resultIndex] = nums[tempList[temp]];
            // tempList holds unique positions, so removing by value removes exactly the picked
            // one.
            tempList.Remove(tempList[temp]);
            resultIndex++;
        }
        return result;
    }
    #endregion
    #region 获取本地化文本
    public string getLocalString(string key, string[] zhuanyiKey = null, string[] zhuanyiText = null)
    {
        string result = "";
        // Substitution applies only to found keys. A missing key is returned as the text itself.
        if (tools.localConfig.ContainsKey(key))
        {
            switch (tools.language)
            {
                case "sch":
                    result = tools.localConfig[key].sch;
                    break;
                case "tch":
                    result = tools.localConfig[key].tch;
                    break;
                case "en":
                    result = tools.localConfig[key].en;
                    break;
                case "jp":
                    result = tools.localConfig[key].jp;
                    break;
                default:
                    result = tools.localConfig[key].en;
                    break;
            }
            if (zhuanyiKey != null) result = changeString(result, zhuanyiKey, zhuanyiText);
        }
        else
        {
            result = key;
        }
        return result;
    }
    #endregion
    public void showSmallTips(float posY, string text, string[] zhuanyiKey = null, string[] zhuanyiText = null, float waitTime = 1f)
    {
        // Parented under this Tools object and placed at posY on its anchor. It stays visible for
        // waitTime seconds, then fades out over 1 s and is destroyed. The prefab needs a
        // CanvasGroup and a child named text.
        GameObject node = setAObject(loadPrefab("smallTips"), transform, new Vector2(0, posY));
        node.GetComponent<CanvasGroup>().alpha = 1;
        node.transform.Find("text").GetComponent<Text>().text = text;
        StartCoroutine(destroyTips());
        IEnumerator destroyTips()
        {
            yield return new WaitForSeconds(waitTime);
            node.GetComponent<CanvasGroup>().DOFade(0, 1);
            yield return new WaitForSeconds(1);
            Destroy(node);
        }
    }
    /// <summary>
    /// 设置属性图标
    /// </summary>
    /// <param name="ori"></param>
    /// <param name="ele"></param>
    public void setElementIcon(Transform ori, int ele)
    {
        // 0, 1 and 2 set a red, cyan or green colour and a one-character label. Any other value
        // leaves the icon as it was.
        switch (ele)
        {
            case 0:
                ori.GetComponent<Image>().color = new Color(233f / 255, 0, 0, 255f/255);
                ori.transform.Find("text").GetComponent<Text>().text = "火";
                break;
            case 1:
                ori.GetComponent<Image>().color = new Color(0, 195f / 255, 1, 255f / 255);
                ori.transform.Find("text").GetComponent<Text>().text = "水";
                break;
            case 2:
                ori.GetComponent<Image>().color = new Color(52f / 255, 1, 0, 255f / 255);
                ori.transform.Find("text").GetComponent<Text>().text = "风";
                break;
            default:
                break;
        }
    }
    public static bool InSameWeek(DateTime baseTime, DateTime targetTime)
    {
        //计算当前日期是星期几  
        var week = (int)baseTime.DayOfWeek;
        // Weeks run Monday to Sunday. DayOfWeek counts Sunday as 0, so it is remapped to 7 to make
        // it the last day.
        if (baseTime.DayOfWeek == DayOfWeek.Sunday)
        {
            week = 7;
        }
        // For a Wednesday, week is 3, so the range runs from the Monday two days earlier at 00:00
        // to the Sunday four days later at 23:59:59. Both ends are inclusive.
        var nWeekStartTime = baseTime.Date.AddDays(1 - week);
        var nWeekEndTime = baseTime.Date.AddDays(7 - week);
        nWeekEndTime = nWeekEndTime.AddHours(23);
        nWeekEndTime = nWeekEndTime.AddMinutes(59);
        nWeekEndTime = nWeekEndTime.AddSeconds(59);
        if (DateTime.Compare(targetTime, nWeekStartTime) >= 0 && DateTime.Compare(targetTime, nWeekEndTime) <= 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// pool and used are parallel lists, where used[i] tells whether pool[i] is checked out. Every
    /// helper here adds to or updates both at the same index.
    /// </summary>
    public void createAPool(List<GameObject> pool, List<bool> used, string prefabName, Transform father,int length)
    {
        for (int i = 0; i < length; i++)
        {
            sendAObjectToPool(pool, used, prefabName, father);
        }
    }
    public void sendAObjectToPool(List<GameObject> pool, List<bool> used, string prefabName, Transform father)
    {
        // New objects are parked far off screen at (10000, 10000) and left inactive until they are
        // taken from the pool.
        GameObject a = tools.setAObject(tools.loadPrefab(prefabName), father, new Vector2(10000, 10000));
        pool.Add(a);
        used.Add(false);
        a.SetActive(false);
    }
    /// <summary>
    /// Returns the index of the first free object and activates it. If every object is in use, the
    /// pool grows by one and the new last index is returned. The caller keeps this index to recycle
    /// the object later.
    /// </summary>
    public int getAObjectFromPool(List<GameObject> pool, List<bool> used, string prefabName, Transform father)
    {
        bool isCan = false;
        int index = 0;
        for (int i = 0; i < pool.Count; i++)
        {
            if (!used[i])
            {
                //这个具可复用
                used[i] = true;
                pool[i].SetActive(true);
                isCan = true;
                index = i;
                break;
            }
        }
        if (!isCan)
        {
            //现有具全部不可用
            sendAObjectToPool(pool, used, prefabName, father);
            used[pool.Count-1]=true;
            pool[pool.Count - 1].SetActive(true);
            index = pool.Count - 1;
        }
        return index;
    }
    public void recycleAObject(int index, List<GameObject> pool, List<bool> used)
    {
        // Moves the object back to the parking spot in world position, marks it free and hides it.
        // The index must come from getAObjectFromPool.
        pool[index].transform.position = new Vector2(10000, 10000);
        used[index] = false;
        pool[index].SetActive(false);
    }
    public void changeTimeScale(bool plus)
    {
        if (plus)
        {
            timeScaleCount++;
        }
        else
        {
            timeScaleCount--;
            // The count is clamped so that an extra release cannot go negative and leave the next
            // pause request without effect.
            if (timeScaleCount<0)
            {
                timeScaleCount = 0;
            }
        }
        if (timeScaleCount > 0)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }
}
