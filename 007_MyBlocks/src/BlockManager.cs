using System;
using System.Collections.Generic;

namespace MyBlocks
{
    //Интерфейс, который будут имплементировать BlockManager для отдельных CAD-platform
    public interface BlockManager
    {
        //Открыть DWG -файл
        bool OpenBlock(String path, String name, ref List<String> Layers, ref List<String> attributesNames);

        //Очищаем блоки
        void ClearBlocks();

        //Отдаем блок по имени
        Object GetSingleBlock(String name);
    }
}
